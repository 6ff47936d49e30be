/*
 * Edit panel that rotates itself to match the page orientation and reports the entered text
 * through PlaylistEditCompleted when done is pressed. It swallows manipulation and gesture events
 * so touches on it do not reach the page beneath.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ObreNo.Common.Events;

using Microsoft.Phone.Controls;

namespace ObreNo.Controller
{
    public partial class PlaylistEditControl : UserControl
    {
        public event EventHandler<PlaylistEditEventArgs> PlaylistEditCompleted;

        public PageOrientation Orientation
        {
            get
            {
                return m_orientation;
            }

            set
            {
                m_orientation = value;

                // Any portrait flag keeps it upright; only an exact LandscapeLeft turns it 90
                // degrees, and every other value turns it -90.
                if ((m_orientation & PageOrientation.Portrait) == PageOrientation.Portrait || 
                    (m_orientation & PageOrientation.PortraitDown) == PageOrientation.PortraitDown || 
                    (m_orientation & PageOrientation.PortraitUp) == PageOrientation.PortraitUp)
                {
                    LayoutRootTransform.Angle = 0;
                }
                else if (m_orientation == PageOrientation.LandscapeLeft)
                {
                    LayoutRootTransform.Angle = 90;
                }
                else
                {
                    LayoutRootTransform.Angle = -90;
                }
            }
        }

        private PageOrientation m_orientation = PageOrientation.Portrait;

        public PlaylistEditControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent, once the control exists for the gesture listener to
            // attach to.
            DisableTouchEvents();
        }

        private void OnDone(object sender, RoutedEventArgs e)
        {
            // The text is read at the moment of pressing done; with no subscriber nothing happens.
            if (PlaylistEditCompleted != null)
                PlaylistEditCompleted(this, new PlaylistEditEventArgs { Text = EditText.Text });
        }

        private void DisableTouchEvents()
        {
            // GestureService attaches a listener to this control; each gesture routed to it is
            // then marked handled.
            GestureListener gestureListener = GestureService.GetGestureListener(this);
            gestureListener.GestureBegin += OnGesture;
            gestureListener.GestureCompleted += OnGesture;
            gestureListener.DragStarted += OnGesture;
            gestureListener.DragDelta += OnGesture;
            gestureListener.DragCompleted += OnGesture;
        }

        private void OnManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            e.Handled = true;
        }

        private void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            e.Handled = true;
        }

        private void OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            e.Handled = true;
        }

        private void OnGesture(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            e.Handled = true;
        }
    }
}
