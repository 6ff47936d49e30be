/*
 * Hosts a TimeSignatureControl2 as a transient dialog. OnShowTransientUI builds the control, sizes
 * and positions it for the page orientation, optionally wraps it in a Popup, and plays a slide-up
 * storyboard from this control's resources. When the user finishes, the picker's selection event
 * calls Dismiss and then re-raises the values through DialogDismissed, adding the running flag
 * captured at show time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ObreNo.Common;
using ObreNo.Common.Events;

namespace ObreNo.Controller
{
    public partial class TimeSignatureDialog : UserControl
    {
        Popup m_timeSignatureDialogPopup;
        TimeSignatureControl2 m_timeSignatureDialog;
        /// <summary>
        /// Stored only so it can be copied into IsRunning on the event raised at dismissal.
        /// </summary>
        bool m_isRunning;

        public bool IsShowing { get; set; }

        event EventHandler<TimeSignatureEventArgs> m_dialogDismissed;
        public event EventHandler<TimeSignatureEventArgs> DialogDismissed
        {
            add { m_dialogDismissed += value; }
            remove { m_dialogDismissed -= value; }
        }

        public TimeSignatureDialog()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Each call creates a new picker and replaces the stored one. In portrait the picker takes
        /// 80% of the host height and the full width, centred vertically: an 800-tall host gives a
        /// 640-tall control at offset 80.
        /// </summary>
        public void OnShowTransientUI(bool usingPopup, int beatsPerMeasure, int beatNote, int subdivisions, PageOrientation orientation, bool isRunning, bool timeSignature)
        {
            m_timeSignatureDialog = new TimeSignatureControl2(beatsPerMeasure, beatNote, subdivisions, timeSignature);
            m_isRunning = isRunning;

            double actualWidth = Application.Current.Host.Content.ActualWidth;
            double actualHeight = Application.Current.Host.Content.ActualHeight;

            double verticalOffset = 0;
            double horizontalOffset = 0;

            Storyboard sb;
            if ((orientation & PageOrientation.Portrait) == PageOrientation.Portrait ||
                (orientation & PageOrientation.PortraitDown) == PageOrientation.PortraitDown ||
                (orientation & PageOrientation.PortraitUp) == PageOrientation.PortraitUp)
            {
                m_timeSignatureDialog.Height = actualHeight * 0.8;
                m_timeSignatureDialog.Width = actualWidth;
                verticalOffset = (actualHeight - m_timeSignatureDialog.Height) / 2;
                horizontalOffset = 0;
                sb = Resources["SlideUpPortrait"] as Storyboard;
            }
            else
            {
                // In landscape the control is a square of the host's width. It uses a fixed
                // vertical offset of 145 for the three landscape values and 320 for anything else
                // reaching this branch.
                m_timeSignatureDialog.Height = actualWidth;
                m_timeSignatureDialog.Width = actualWidth;
                switch (orientation)
                {
                    case PageOrientation.LandscapeLeft:
                    case PageOrientation.LandscapeRight:
                    case PageOrientation.Landscape:
                        verticalOffset = 145;
                        break;
                    default:
                        verticalOffset = 320;
                        break;
                }
                horizontalOffset = 0;
                sb = Resources["SlideUpLandscape"] as Storyboard;
            }

            // Orientation must be set for the picker to apply its rotation and item sizes; the
            // handler links the picker's Done action to dismissal.
            m_timeSignatureDialog.Orientation = orientation;
            m_timeSignatureDialog.TimeSignatureSelectionCompleted += new EventHandler<TimeSignatureEventArgs>(OnTimeSignatureSelectionCompleted);

            // With a popup, the offsets position it and the storyboard animates the popup. Without
            // one, the storyboard animates the control itself and nothing is opened here, so
            // Dismiss has no popup to close.
            if (usingPopup)
            {
                m_timeSignatureDialogPopup = new Popup();
                m_timeSignatureDialogPopup.VerticalOffset = verticalOffset;
                m_timeSignatureDialogPopup.HorizontalOffset = horizontalOffset;

                m_timeSignatureDialogPopup.RenderTransform = new TranslateTransform();
                m_timeSignatureDialogPopup.RenderTransformOrigin = new Point(0.5, 0.5);

                m_timeSignatureDialogPopup.Child = m_timeSignatureDialog;
                m_timeSignatureDialogPopup.IsOpen = true;

                Storyboard.SetTarget(sb, m_timeSignatureDialogPopup);
            }
            else
            {
                m_timeSignatureDialog.RenderTransform = new TranslateTransform();
                m_timeSignatureDialog.RenderTransformOrigin = new Point(0.5, 0.5);

                Storyboard.SetTarget(sb, m_timeSignatureDialog);
            }

            IsShowing = true;

            sb.Completed += new EventHandler(sb_Completed);
            sb.Begin();
        }

        /// <summary>
        /// Stopping a finished storyboard releases its hold on the animated properties, which then
        /// return to their non-animated values.
        /// </summary>
        void sb_Completed(object sender, EventArgs e)
        {
            Storyboard s = sender as Storyboard;
            s.Stop();
        }

        /// <summary>
        /// Closes and forgets the popup if one exists, and always clears IsShowing; a second call
        /// only clears IsShowing again.
        /// </summary>
        public void Dismiss()
        {
            if (m_timeSignatureDialogPopup != null)
            {
                m_timeSignatureDialogPopup.IsOpen = false;
                m_timeSignatureDialogPopup = null;
            }

            IsShowing = false;
        }

        /// <summary>
        /// Dismisses first so the dialog is closed before subscribers run. It then re-raises the
        /// picker's values with IsRunning taken from the stored flag. The sender is passed through
        /// unchanged, so subscribers receive the picker control rather than this dialog.
        /// </summary>
        void OnTimeSignatureSelectionCompleted(object sender, TimeSignatureEventArgs args)
        {
            Dismiss();
            if (m_dialogDismissed != null)
            {
                m_dialogDismissed(sender, new TimeSignatureEventArgs(args)
                {
                    BeatsPerMeasure = args.BeatsPerMeasure,
                    BeatNote = args.BeatNote,
                    Subdivisions = args.Subdivisions,
                    IsRunning = m_isRunning,
                    IsTimeSignature = args.IsTimeSignature
                });
            }
        }
    }
}
