/*
 * Turns user idle detection off when alwaysOn is true, so the phone does not lock while idle, and
 * turns it back on otherwise.
 */
using Microsoft.Phone.Shell;

namespace ObreNo.Common.Data
{
    public class UserIdleModeHelper
    {
        public static void SetDisplayMode(bool alwaysOn)
        {
            if (alwaysOn)
            {
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
            else
            {
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
            }
        }
    }
}
