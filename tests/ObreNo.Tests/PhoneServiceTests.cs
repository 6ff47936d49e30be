/*
 * Exercises the phone-facing helpers: trial status and the trial timer, support mail, marketplace
 * navigation, the idle-detection switch behind the always-on display, and the shake switch.
 * Several helpers report by writing to the console, so ConsoleOf captures Console.Out around an
 * action and the tests compare that text. Private members of PhoneUtilities are reached by
 * reflection, so the armed timer can be inspected and its expiry run at once. Each test starts
 * from a cleared isolated store and cleared settings.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using Microsoft.Phone.Applications.Common;
using Microsoft.Phone.Shell;
using ObreNo.Common.Controls;
using ObreNo.Common.Data;
using ObreNo.MetronomeEngine;
using ShakeGestures;
using Xunit;

namespace ObreNo.Tests
{
    public class PhoneServiceTests
    {
        public PhoneServiceTests()
        {
            // xUnit builds a new instance of the class for each test, so clearing here gives every
            // test a fresh store.
            IsolatedStore.Clear();
        }

        private static string ConsoleOf(Action action)
        {
            TextWriter original = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restoring in finally means later tests don't keep writing into this capture if
                // the action throws.
                Console.SetOut(original);
            }
            return output.ToString();
        }

        private static DispatcherTimer TrialTimer()
        {
            // Reads the private static field that holds the current trial timer. After
            // StopTrialModeTimer it is null, and the last assertion of the trial test relies on
            // that.
            return (DispatcherTimer)typeof(PhoneUtilities).GetField("m_TrialModeTimer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        [Fact]
        public void TheStoreAnswersTrial()
        {
            Assert.True(PhoneUtilities.IsTrial);
        }

        [Fact]
        public void TheTrialTimerExpiresAsksAndIsArmedAgain()
        {
            object expired = null, resumed = null;
            EventHandler<EventArgs> onExpired = (sender, e) => expired = sender;
            EventHandler<EventArgs> onResumed = (sender, e) => resumed = sender;
            PhoneUtilities.TrialModeTimeExpired += onExpired;
            PhoneUtilities.TrialModeTimeResume += onResumed;
            try
            {
                PhoneUtilities.StartTrialModeTimer();
                DispatcherTimer armed = TrialTimer();
                Assert.Equal(TimeSpan.FromMinutes(5), armed.Interval);

                // The expiry is called, not waited out.
                string asked = ConsoleOf(() => typeof(PhoneUtilities)
                    .GetMethod("OnTrialModeTimerElapsed", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { armed, EventArgs.Empty }));

                // The expiry event is raised with the boxed value false as its sender, not with
                // the timer.
                Assert.Equal(false, expired);
                Assert.Contains("trial mode: Your trial time limit of 5 minutes is up.", asked);
                // The stand-in answers Cancel: another interval, and a resume.
                Assert.Equal(true, resumed);
                // Expiry replaces the timer instead of restarting the old one, so the field now
                // holds a different instance.
                Assert.NotNull(TrialTimer());
                Assert.NotSame(armed, TrialTimer());
            }
            finally
            {
                PhoneUtilities.StopTrialModeTimer();
                PhoneUtilities.TrialModeTimeExpired -= onExpired;
                PhoneUtilities.TrialModeTimeResume -= onResumed;
            }
            // Stopping clears the field, which is why it is read again after the finally block.
            Assert.Null(TrialTimer());
        }

        [Fact]
        public void SupportMailGoesToTheConfiguredAddress()
        {
            Assert.Equal("mail to support@example.com: Metronome support" + Environment.NewLine, ConsoleOf(EmailTaskHelper.ComposeSupport));
        }

        [Fact]
        public void OnlyMarketplaceAddressesOpenTheMarketplace()
        {
            var navigator = new MarketplaceNavigator();
            bool handled = false;

            Assert.Equal("marketplace: this application" + Environment.NewLine, ConsoleOf(NavigationHelper.NavigateMarketplace));
            // A marketplace URI is handled, returns true and echoes the part after the scheme,
            // here 1234.
            Assert.Equal("marketplace: 1234" + Environment.NewLine, ConsoleOf(() => handled = navigator.Navigate(new Uri("marketplace://1234"))));
            Assert.True(handled);
            // An http URI writes nothing and returns false.
            Assert.Equal("", ConsoleOf(() => handled = navigator.Navigate(new Uri("http://example.com/"))));
            Assert.False(handled);
        }

        [Fact]
        public void DisplayAlwaysOnSetsTheIdleDetectionMode()
        {
            var model = AudioViewModel.Instance;

            model.IsDisplayAlwaysEnabled = true;
            Assert.Equal(IdleDetectionMode.Disabled, PhoneApplicationService.Current.UserIdleDetectionMode);
            model.IsDisplayAlwaysEnabled = false;
            Assert.Equal(IdleDetectionMode.Enabled, PhoneApplicationService.Current.UserIdleDetectionMode);
        }

        [Fact]
        public void TheShakeSwitchTurnsShakeDetectionOnAndOff()
        {
            var model = AudioViewModel.Instance;

            model.IsShakeEnabled = true;
            Assert.True(ShakeGesturesHelper.Instance.Active);
            Assert.True(AccelerometerHelper.Instance.Active);
            // A new AppSettingValues reads back true, which shows the switch is also saved in the
            // settings.
            Assert.True(new AppSettingValues().IsShakeEnabledValue);

            model.IsShakeEnabled = false;
            Assert.False(ShakeGesturesHelper.Instance.Active);
            Assert.False(AccelerometerHelper.Instance.Active);
        }
    }
}
