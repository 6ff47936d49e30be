// Stand-in, desktop build only: the Windows Phone types that the compiled files name, with only
// the members that they call. The tasks write what the phone would open to the console.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        public PhoneApplicationPage()
        {
            NavigationService = new NavigationService();
        }

        public NavigationService NavigationService { get; private set; }
    }
}

namespace Microsoft.Phone.Controls.Primitives
{
    public interface ILoopingSelectorDataSource
    {
        object GetNext(object relativeTo);
        object GetPrevious(object relativeTo);
        object SelectedItem { get; set; }
        event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class PhoneApplicationService
    {
        private static readonly PhoneApplicationService m_current = new PhoneApplicationService();

        public static PhoneApplicationService Current
        {
            get { return m_current; }
        }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }

        public void Show()
        {
            Console.WriteLine("mail to {0}: {1}", To, Subject);
        }
    }

    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }

        public void Show()
        {
            Console.WriteLine("marketplace: {0}", ContentIdentifier ?? "this application");
        }
    }
}

namespace Microsoft.Phone.Marketplace
{
    /// <summary>
    /// The store: this application is not paid for, and nothing here can change that.
    /// </summary>
    public sealed class LicenseInformation
    {
        public bool IsTrial()
        {
            return true;
        }
    }
}

namespace Microsoft.Devices.Sensors
{
    /// <summary>
    /// The device: it starts and stops, and gives no readings here.
    /// </summary>
    public sealed class Accelerometer
    {
        public event EventHandler<AccelerometerReadingEventArgs> ReadingChanged;

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }

    public class AccelerometerReadingEventArgs : EventArgs
    {
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
    }
}
