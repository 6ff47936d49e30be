/*
 * Opens the phone's email compose screen, addressed and titled from the SupportAddress and
 * SupportSubject configuration entries; an absent entry leaves that field null.
 */
using Microsoft.Phone.Tasks;

namespace ObreNo.Common.Data
{
    public class EmailTaskHelper
    {
        public static void ComposeSupport()
        {
            var emailComposeTask = new EmailComposeTask();
            emailComposeTask.To = ApplicationContext.AppSettings.ToString("SupportAddress");
            emailComposeTask.Subject = ApplicationContext.AppSettings.ToString("SupportSubject");
            emailComposeTask.Show();
        }
    }
}
