using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ObreNo.Common.Data;
using ObreNo.Common.Events;
using ObreNo.MetronomeEngine;

namespace ObreNo.Controller
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();

            // The settings view lays itself out only when it is given an orientation.
            SetOrientation(Orientation);

            SettingsPanel.DialogShowing += OnDialogShowing;
            PlaylistPanel.DialogShowing += OnDialogShowing;

            PhoneApplicationFrame frame = ((App)Application.Current).RootFrame;
            frame.Obscured += (sender, e) => ControllerPanel.Locked(true);
            frame.Unobscured += (sender, e) => ControllerPanel.Locked(false);

            if (PhoneUtilities.IsTrial)
                PhoneUtilities.StartTrialModeTimer();

            // A preset sets IsRunning too, so the button follows the view model, not its own click.
            AudioViewModel.Instance.PropertyChanged += (sender, e) => { if (e.PropertyName == "IsRunning") UpdatePlayButton(); };
            UpdatePlayButton();
        }

        private void PhoneApplicationPage_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            SetOrientation(e.Orientation);
        }

        private void SetOrientation(PageOrientation orientation)
        {
            ControllerPanel.Orientation = orientation;
            SettingsPanel.Orientation = orientation;
            PlaylistPanel.Orientation = orientation;
        }

        /// <summary>
        /// The application bar is hidden while a view shows a dialog.
        /// </summary>
        private void OnDialogShowing(object sender, DialogEventArgs e)
        {
            ApplicationBar.IsVisible = !e.IsShowing;
        }

        private void PlayButton_Click(object sender, EventArgs e)
        {
            AudioViewModel.Instance.IsRunning = !AudioViewModel.Instance.IsRunning;
        }

        /// <summary>
        /// Application bar buttons have no x:Name field, so the first button is taken by index.
        /// </summary>
        private void UpdatePlayButton()
        {
            var button = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
            bool isRunning = AudioViewModel.Instance.IsRunning;
            button.Text = isRunning ? "pause" : "play";
            button.IconUri = new Uri(isRunning ? "/Images/appbar.transport.pause.rest.png" : "/Images/appbar.transport.play.rest.png", UriKind.Relative);
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            PlaylistPanel.Add();
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            PlaylistPanel.Delete();
        }

        private void SupportButton_Click(object sender, EventArgs e)
        {
            EmailTaskHelper.ComposeSupport();
        }
    }
}
