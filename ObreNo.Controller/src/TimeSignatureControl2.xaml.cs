/*
 * Builds a picker for meter settings with three lists: time signatures, plain beats per measure,
 * and subdivisions. Each list is wrapped in a LoopingDataSourceList and preselected from the
 * constructor's arguments. Two radio buttons choose whether the time-signature list or the beats
 * list is visible. OnDone reads the visible list and the subdivision list into one
 * TimeSignatureEventArgs and raises it through TimeSignatureSelectionCompleted. The Orientation
 * setter rotates the layout and resizes items, while the gesture and manipulation handlers mark
 * touch events handled so they stop at these elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Primitives;
using ObreNo.Common;
using ObreNo.Common.Data;
using ObreNo.Common.Events;
using GestureEventArgs = Microsoft.Phone.Controls.GestureEventArgs;

namespace ObreNo.Controller
{
    public partial class TimeSignatureControl2 : UserControl
    {
        /// <summary>
        /// Backing delegate for the public event; OnDone builds and raises a result only when at
        /// least one handler is attached.
        /// </summary>
        event EventHandler<TimeSignatureEventArgs> m_timeSignatureSelectionCompleted;
        public event EventHandler<TimeSignatureEventArgs> TimeSignatureSelectionCompleted
        {
            add { m_timeSignatureSelectionCompleted += value; }
            remove { m_timeSignatureSelectionCompleted -= value; }
        }

        /// <summary>
        /// Starts as Portrait, but nothing is rotated or resized until the Orientation setter
        /// actually runs.
        /// </summary>
        PageOrientation m_orientation = PageOrientation.Portrait;
        public PageOrientation Orientation
        {
            get { return m_orientation; }
            set
            {
                m_orientation = value;
                // PageOrientation is a flags enum, so each portrait variant is tested by masking;
                // a matching value keeps the layout unrotated with square 126 by 126 items.
                if ((m_orientation & PageOrientation.Portrait) == PageOrientation.Portrait ||
                    (m_orientation & PageOrientation.PortraitDown) == PageOrientation.PortraitDown ||
                    (m_orientation & PageOrientation.PortraitUp) == PageOrientation.PortraitUp)
                {
                    LayoutRootTransform.Angle = 0;
                    TimeSignature.ItemSize = new Size(126, 126);
                    Subdivisions.ItemSize = new Size(126, 126);
                }
                else
                {
                    // Only an exact LandscapeRight turns the layout 90 degrees; LandscapeLeft,
                    // plain Landscape and any other non-portrait value turn it -90.
                    if (m_orientation == PageOrientation.LandscapeRight)
                    {
                        LayoutRootTransform.Angle = 90;
                    }
                    else
                    {
                        LayoutRootTransform.Angle = -90;
                    }
                    // Landscape items keep the 126 width but are 20 units shorter, 106 instead of
                    // 126.
                    TimeSignature.ItemSize = new Size(126, 106);
                    Subdivisions.ItemSize = new Size(126, 106);
                }
            }
        }
        
        /// <summary>
        /// InitializeComponent must run first because every later step uses the named XAML
        /// elements. The three pickers get their sources before SetTimeSignature checks a radio
        /// button, so the visible list already has its selection. A timeSignature of true starts in
        /// time-signature mode and false starts in beats mode.
        /// </summary>
        public TimeSignatureControl2(int beatsPerMeasure, int beatNote, int subdivisions, bool timeSignature)
        {
            InitializeComponent();
            InitTimeSignatures(beatsPerMeasure, beatNote);
            InitBeatsPerMeasure(beatsPerMeasure, beatNote);
            InitSubdivisions(subdivisions);
            SetTimeSignature(timeSignature);
            DisableTouchEvents();
        }


        /// <summary>
        /// Offers nine fixed time signatures and preselects the one whose numerator and denominator
        /// both equal the arguments. A pair not in the list, such as 8/8 or 3/2, falls back to 4/4.
        /// </summary>
        void InitTimeSignatures(int beatsPerMeasure, int beatNote)
        {
            var timeSignatures = new List<TimeSignatureItem>
            {
                new TimeSignatureItem(1, 4),
                new TimeSignatureItem(2, 4),
                new TimeSignatureItem(3, 4),
                new TimeSignatureItem(4, 4),
                new TimeSignatureItem(5, 4),
                new TimeSignatureItem(6, 8),
                new TimeSignatureItem(7, 8),
                new TimeSignatureItem(9, 8),
                new TimeSignatureItem(12, 8)
            };

            TimeSignatureItem selectedTimeSignature = null;
            // Both fields must match, so beatsPerMeasure 6 with beatNote 4 finds nothing here,
            // because the list only has 6/8.
            var matchingTimeSignature = (from d in timeSignatures where d.BeatsPerMeasure == beatsPerMeasure && d.BeatNote == beatNote select d).FirstOrDefault();
            if (matchingTimeSignature != null)
            {
                selectedTimeSignature = matchingTimeSignature;
            }
            else
            {
                // The fallback is a new object rather than the list's own 4/4 entry; it is set on
                // a source that has the comparer assigned.
                selectedTimeSignature = new TimeSignatureItem(4, 4);
            }

            var timeSignatureSource = new LoopingDataSourceList<TimeSignatureItem>();
            timeSignatureSource.Comparer = new TimeSignatureComparer();
            timeSignatureSource.Items = timeSignatures;
            timeSignatureSource.SelectedItem = selectedTimeSignature;
            // OnDone later reads this source's SelectedItem when time-signature mode is active.
            TimeSignature.DataSource = timeSignatureSource;
        }

        /// <summary>
        /// Lists 1 through 32 beats, all with denominator 4, so a match needs beatNote 4. For
        /// example, beatsPerMeasure 7 with beatNote 8 falls back to 4/4 even though 7 is listed.
        /// </summary>
        void InitBeatsPerMeasure(int beatsPerMeasure, int beatNote)
        {
            var beatsPerMeasureList = new List<TimeSignatureItem>
            {
                new TimeSignatureItem(1, 4),
                new TimeSignatureItem(2, 4),
                new TimeSignatureItem(3, 4),
                new TimeSignatureItem(4, 4),
                new TimeSignatureItem(5, 4),
                new TimeSignatureItem(6, 4),
                new TimeSignatureItem(7, 4),
                new TimeSignatureItem(8, 4),
                new TimeSignatureItem(9, 4),
                new TimeSignatureItem(10, 4),
                new TimeSignatureItem(11, 4),
                new TimeSignatureItem(12, 4),
                new TimeSignatureItem(13, 4),
                new TimeSignatureItem(14, 4),
                new TimeSignatureItem(15, 4),
                new TimeSignatureItem(16, 4),
                new TimeSignatureItem(17, 4),
                new TimeSignatureItem(18, 4),
                new TimeSignatureItem(19, 4),
                new TimeSignatureItem(20, 4),
                new TimeSignatureItem(21, 4),
                new TimeSignatureItem(22, 4),
                new TimeSignatureItem(23, 4),
                new TimeSignatureItem(24, 4),
                new TimeSignatureItem(25, 4),
                new TimeSignatureItem(26, 4),
                new TimeSignatureItem(27, 4),
                new TimeSignatureItem(28, 4),
                new TimeSignatureItem(29, 4),
                new TimeSignatureItem(30, 4),
                new TimeSignatureItem(31, 4),
                new TimeSignatureItem(32, 4)
            };

            TimeSignatureItem selectedTimeSignature = null;
            var matchingBeatsPerMeasure = (from d in beatsPerMeasureList where d.BeatsPerMeasure == beatsPerMeasure && d.BeatNote == beatNote select d).FirstOrDefault();
            if (matchingBeatsPerMeasure != null)
            {
                selectedTimeSignature = matchingBeatsPerMeasure;
            }
            else
            {
                selectedTimeSignature = new TimeSignatureItem(4, 4);
            }

            var timeSignatureSource = new LoopingDataSourceList<TimeSignatureItem>();
            timeSignatureSource.Comparer = new TimeSignatureComparer();
            timeSignatureSource.Items = beatsPerMeasureList;
            timeSignatureSource.SelectedItem = selectedTimeSignature;
            // OnDone reads this source's selection when TimeSignatureButton is unchecked.
            BeatsPerMeasure.DataSource = timeSignatureSource;
        }

        /// <summary>
        /// Offers subdivisions 1 to 4 and preselects the matching one; 0, negative values or
        /// anything above 4 fall back to 1.
        /// </summary>
        void InitSubdivisions(int subdivisions)
        {
            var subdivisionList = new List<SubdivisionItem>
            {
                new SubdivisionItem(1),
                new SubdivisionItem(2),  
                new SubdivisionItem(3),
                new SubdivisionItem(4)
            };

            SubdivisionItem selectedSubdivision = null;
            var matchingSubdivision = (from d in subdivisionList where d.Subdivisions == subdivisions select d).FirstOrDefault();
            if (matchingSubdivision != null)
            {
                selectedSubdivision = matchingSubdivision;
            }
            else
            {
                selectedSubdivision = new SubdivisionItem(1);
            }

            var subdivisionSource = new LoopingDataSourceList<SubdivisionItem>();
            subdivisionSource.Comparer = new SubdivisionComparer();
            subdivisionSource.Items = subdivisionList;
            subdivisionSource.SelectedItem = selectedSubdivision;
            Subdivisions.DataSource = subdivisionSource;
        }

        /// <summary>
        /// In time-signature mode both numerator and denominator come from the TimeSignature
        /// picker; otherwise they come from BeatsPerMeasure. Because every BeatsPerMeasure entry
        /// has denominator 4, picking 7 there yields 7/4. Subdivisions always come from the
        /// subdivision picker.
        /// </summary>
        void OnDone(object sender, RoutedEventArgs e)
        {
            if (m_timeSignatureSelectionCompleted != null)
            {
                // A null IsChecked counts as time-signature mode.
                bool isTimeSignature = (TimeSignatureButton.IsChecked != null) ? (bool)TimeSignatureButton.IsChecked : true;
                m_timeSignatureSelectionCompleted(this, new TimeSignatureEventArgs
                {
                    BeatsPerMeasure = isTimeSignature ? (TimeSignature.DataSource.SelectedItem as TimeSignatureItem).BeatsPerMeasure : (BeatsPerMeasure.DataSource.SelectedItem as TimeSignatureItem).BeatsPerMeasure, 
                    BeatNote = isTimeSignature ? (TimeSignature.DataSource.SelectedItem as TimeSignatureItem).BeatNote : (BeatsPerMeasure.DataSource.SelectedItem as TimeSignatureItem).BeatNote,
                    Subdivisions = (Subdivisions.DataSource.SelectedItem as SubdivisionItem).Subdivisions,
                    IsTimeSignature = isTimeSignature
                });
            }
        }

        /// <summary>
        /// Shared Checked handler for the mode buttons. A sender named BeatButton shows the beats
        /// list and hides the time-signature list; any other sender, including a null or
        /// non-element sender, does the reverse. The guard skips the toggle while either picker
        /// field is still null.
        /// </summary>
        void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (TimeSignature != null && BeatsPerMeasure != null)
            {
                FrameworkElement fe = sender as FrameworkElement;

                if (fe != null && fe.Name == "BeatButton")
                {
                    TimeSignature.Visibility = Visibility.Collapsed;
                    BeatsPerMeasure.Visibility = Visibility.Visible;
                }
                else
                {
                    TimeSignature.Visibility = Visibility.Visible;
                    BeatsPerMeasure.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Sets the starting mode by showing one list, hiding the other and checking the matching
        /// radio button. Checking the button may also raise RadioButton_Checked, which applies the
        /// same visibility.
        /// </summary>
        void SetTimeSignature(bool timeSignature)
        {
            if (TimeSignature != null && BeatsPerMeasure != null)
            {
                if (timeSignature)
                {
                    TimeSignature.Visibility = Visibility.Visible;
                    BeatsPerMeasure.Visibility = Visibility.Collapsed;

                    TimeSignatureButton.IsChecked = true;
                }
                else
                {
                    TimeSignature.Visibility = Visibility.Collapsed;
                    BeatsPerMeasure.Visibility = Visibility.Visible;

                    BeatButton.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Attaches toolkit gesture listeners to this control, the TimeSignature picker and the
        /// Subdivisions picker. Begin, complete and all three drag events are routed to OnGesture,
        /// which marks them handled so they do not bubble past these elements. One handler fits
        /// every event because the drag argument types derive from GestureEventArgs.
        /// </summary>
        void DisableTouchEvents()
        {
            var glLayoutRoot = GestureService.GetGestureListener(this);
            glLayoutRoot.GestureBegin += new EventHandler<GestureEventArgs>(OnGesture);
            glLayoutRoot.GestureCompleted += new EventHandler<GestureEventArgs>(OnGesture);
            glLayoutRoot.DragStarted += new EventHandler<DragStartedGestureEventArgs>(OnGesture);
            glLayoutRoot.DragDelta += new EventHandler<DragDeltaGestureEventArgs>(OnGesture);
            glLayoutRoot.DragCompleted += new EventHandler<DragCompletedGestureEventArgs>(OnGesture);

            var glTS = GestureService.GetGestureListener(TimeSignature);
            glTS.GestureBegin += new EventHandler<GestureEventArgs>(OnGesture);
            glTS.GestureCompleted += new EventHandler<GestureEventArgs>(OnGesture);
            glTS.DragStarted += new EventHandler<DragStartedGestureEventArgs>(OnGesture);
            glTS.DragDelta += new EventHandler<DragDeltaGestureEventArgs>(OnGesture);
            glTS.DragCompleted += new EventHandler<DragCompletedGestureEventArgs>(OnGesture);

            var glSD = GestureService.GetGestureListener(Subdivisions);
            glSD.GestureBegin += new EventHandler<GestureEventArgs>(OnGesture);
            glSD.GestureCompleted += new EventHandler<GestureEventArgs>(OnGesture);
            glSD.DragStarted += new EventHandler<DragStartedGestureEventArgs>(OnGesture);
            glSD.DragDelta += new EventHandler<DragDeltaGestureEventArgs>(OnGesture);
            glSD.DragCompleted += new EventHandler<DragCompletedGestureEventArgs>(OnGesture);
        }

        /// <summary>
        /// Marking manipulation events handled stops them from bubbling to ancestor elements; the
        /// Delta and Completed handlers below do the same.
        /// </summary>
        void OnManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            e.Handled = true;
        }

        void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            e.Handled = true;
        }

        void OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            e.Handled = true;
        }

        void OnGesture(object sender, GestureEventArgs e)
        {
            e.Handled = true;
        }
    }
}
