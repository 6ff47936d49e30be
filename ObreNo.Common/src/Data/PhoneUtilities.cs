/*
 * Licence checks and trial-time limits shared across the app. IsTrial asks the marketplace licence
 * once and caches the answer. The trial timer waits for a number of minutes read from the
 * TrialModeInterval setting, raises TrialModeTimeExpired, and then asks the user to buy. Choosing
 * OK opens the marketplace; cancelling restarts the timer and raises TrialModeTimeResume, so the
 * cycle repeats for as long as the user declines. All state is static, and the timer ticks on the
 * dispatcher thread.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Phone.Marketplace;

namespace ObreNo.Common.Data
{
    public static class PhoneUtilities
    {
        private static DispatcherTimer m_TrialModeTimer = null;
        /// <summary>
        /// This value is read once, when the class is first used. It serves as minutes both for the
        /// timer interval and in the expiry message.
        /// </summary>
        private static int m_interval = (int)ApplicationContext.AppSettings.ToInt("TrialModeInterval");

        /// <summary>
        /// This stays null until IsTrial is first read; after that, reads return the cached result
        /// without querying the licence again.
        /// </summary>
        private static bool? m_isTrial;

        public static bool IsTrial
        {
            get
            {
                if (m_isTrial.HasValue)
                    return m_isTrial.Value;

                var licenseInfo = new LicenseInformation();
                m_isTrial = licenseInfo.IsTrial();
                return m_isTrial.Value;
                
            }
        }

        
        public static bool SimulateTrialMode { get; set; }
        public static bool SimulateFulllMode { get; set; }

        /// <summary>
        /// Event that is fired when the trial runoff time in up and the name is TrialMode
        /// </summary>
        public static event EventHandler<EventArgs> TrialModeTimeExpired;
        public static event EventHandler<EventArgs> TrialModeTimeResume;

        /// <summary>
        /// Starts the timer used to control the runoff
        /// </summary>
        public static void StartTrialModeTimer()
        {
            // Stopping first drops any timer that is already running, so repeated starts leave
            // only one pending tick.
            StopTrialModeTimer();

            m_TrialModeTimer = new DispatcherTimer();
            // The arguments are days, hours, minutes, seconds and milliseconds, so a setting of 10
            // gives a ten-minute interval.
            m_TrialModeTimer.Interval = new TimeSpan(0, 0,  m_interval, 0, 0);
            m_TrialModeTimer.Tick += new EventHandler(OnTrialModeTimerElapsed);
            m_TrialModeTimer.Start();
        }

        /// <summary>
        /// Controls the trial mode timer
        /// </summary>
        public static void StopTrialModeTimer()
        {
            if (m_TrialModeTimer != null)
            {
                m_TrialModeTimer.Stop();
                // Clearing the field makes later calls do nothing until a new timer is started.
                m_TrialModeTimer = null;
            }
        }

        /// <summary>
        /// Called after the time allocated is timed out
        /// </summary>
        private static void OnTrialModeTimerElapsed(object sender, EventArgs e)
        {
            // The timer is stopped before the dialog, so no further tick arrives while the user
            // decides.
            StopTrialModeTimer();

            // let sounds stop
            if (TrialModeTimeExpired != null)
            {
                // The sender argument is the boxed bool false, not the timer.
                TrialModeTimeExpired(false, new EventArgs());
            }

            string message = string.Format(@"Your trial time limit of {0} minutes is up.  Click ok to buy a full license.", m_interval);
            var result = MessageBox.Show(message, "trial mode", MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                NavigationHelper.NavigateMarketplace();
            }
            else
            {
                // Declining starts a full new interval before listeners are told to resume; the
                // resume sender is the boxed bool true.
                StartTrialModeTimer();

                if (TrialModeTimeResume != null)
                {
                    TrialModeTimeResume(true, new EventArgs());
                }
                
            }
        }

    }
}
