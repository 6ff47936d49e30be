/*
 * Shows a PlaylistEditControl sliding up from the bottom, either in a Popup or as the bare
 * control, and relays its completion as DialogDismissed after closing it. Size, offsets and
 * storyboard are chosen from the page orientation, and a new edit control is built on each call to
 * OnShowTransientUI.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

using ObreNo.Common.Events;

using Microsoft.Phone.Controls;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace ObreNo.Controller
{
    public partial class PlaylistEditDialog : UserControl
    {
        public event EventHandler<PlaylistEditEventArgs> DialogDismissed;

        public bool IsShowing { get; set; }


        private Popup m_dialogPopup;
        private PlaylistEditControl m_dialog;
        
        private bool m_isRunning;

        public PlaylistEditDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Portrait uses 35% of the host height; otherwise height is half the host width, e.g.
        /// width 480 gives height 240, vertical offset 240 and horizontal offset 120, negated for
        /// LandscapeRight.
        /// </summary>
        public void OnShowTransientUI(bool usingPopup, int beatsPerMeasure, int beatNote, int subdivisions, PageOrientation orientation, bool isRunning, bool timeSignature)
        {
            m_dialog = new PlaylistEditControl();

            m_isRunning = isRunning;

            double width = Application.Current.Host.Content.ActualWidth;
            double height = Application.Current.Host.Content.ActualHeight;

            double frameworkOffset = 0;
            double horzOffset = 0;
            Storyboard sb;

            if ((orientation & PageOrientation.Portrait) == PageOrientation.Portrait ||
                (orientation & PageOrientation.PortraitUp) == PageOrientation.PortraitUp ||
                (orientation & PageOrientation.PortraitDown) == PageOrientation.PortraitDown)
            {

                m_dialog.Height = height * .35;
                m_dialog.Width = width;

                frameworkOffset = 0;
                horzOffset = 0;

                // Storyboards come from this control's resources, so they must be declared in its
                // XAML.
                sb = Resources["SlideUpPortrait"] as Storyboard;
            }
            else
            {
                m_dialog.Height = width * .50;
                m_dialog.Width = width;

                frameworkOffset = m_dialog.Height;
                horzOffset = (m_dialog.Height / 2);

                if ((orientation & PageOrientation.LandscapeRight) == PageOrientation.LandscapeRight)
                    horzOffset = horzOffset * -1;

                sb = Resources["SlideUpLandscape"] as Storyboard;
            }


            m_dialog.Orientation = orientation;
            m_dialog.PlaylistEditCompleted += OnEditCompleted;

            if (usingPopup)
            {
                m_dialogPopup = new Popup();

                m_dialogPopup.VerticalOffset = frameworkOffset;
                m_dialogPopup.HorizontalOffset = horzOffset;

                // A fresh TranslateTransform gives the storyboard a transform to animate on
                // whichever element it targets.
                m_dialogPopup.RenderTransform = new TranslateTransform();
                m_dialogPopup.RenderTransformOrigin = new Point(0.5, 0.5);

                m_dialogPopup.Child = m_dialog;

                m_dialogPopup.IsOpen = true;

                // The storyboard is retargeted on each show to the element just created.
                Storyboard.SetTarget(sb, m_dialogPopup);
            }
            else
            {
                m_dialog.RenderTransform = new TranslateTransform();
                m_dialog.RenderTransformOrigin = new Point(0.5, 0.5);

                Storyboard.SetTarget(sb, m_dialog);
            }

            IsShowing = true;

            sb.Completed += sb_Completed;

            sb.Begin();
        }

        /// <summary>
        /// Stops the storyboard after it has run.
        /// </summary>
        private void sb_Completed(object sender, EventArgs e)
        {
            Storyboard sb = sender as Storyboard;

            sb.Stop();
        }

        /// <summary>
        /// Closes and drops the popup if there is one; calling it again just clears IsShowing.
        /// </summary>
        public void Dismiss()
        {
            
            if (m_dialogPopup != null)
            {
                m_dialogPopup.IsOpen = false;
                m_dialogPopup = null;
            }

            IsShowing = false;
        }

        private void OnEditCompleted(object sender, PlaylistEditEventArgs args)
        {
            // Closes the dialog before raising DialogDismissed, so subscribers see IsShowing as
            // false.
            Dismiss();

            // Passes on the edit control as sender and a copy of the event args with the same
            // text.
            if (DialogDismissed != null)
                DialogDismissed(sender, new PlaylistEditEventArgs(args){Text = args.Text});

        }
    }
}
