/*
 * Hosts three alternative indicator controls and shows one of them at a time, keeping all three in
 * step. Dimension and Beat changes are pushed into every child, and Beat drives Rotate using the
 * current TotalBeats, Subdivisions and IsCompoundTimeSignature values. BeatDisplay fills the
 * central text. ChangeIndicator picks the visible child, honours the Animate flag and announces
 * the choice through DisplayIndicatorChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

using ObreNo.Common.Converters;

namespace ObreNo.Common.Controls
{
    public partial class BeatIndicator : UserControl
    {        
        #region Property Members
        public double Dimension
        {
            get { return (double)GetValue(DimensionProperty); }
            set { SetValue(DimensionProperty, value); }
        }

        public static readonly DependencyProperty DimensionProperty =
            DependencyProperty.Register("Dimension", typeof(double), typeof(BeatIndicator), new PropertyMetadata(350.0, OnDimensionChanged));
        private static void OnDimensionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as BeatIndicator;
            if (indicator != null)
            {
                indicator.Indicator1.Dimension = (double)e.NewValue;
                indicator.Indicator2.Dimension = (double)e.NewValue;
                indicator.Indicator3.Dimension = (double)e.NewValue;

                // The text size steps rather than scales: any dimension under 350, e.g. 300, gets
                // 140, while 350 or more gets 220.
                if ((double)e.NewValue < 350.0)
                {
                    indicator.DisplayIndicator.FontSize = 140.0;
                }
                else
                {
                    indicator.DisplayIndicator.FontSize = 220.0;
                }
            }
        }


        public int TotalBeats
        {
            get { return (int)GetValue(TotalBeatsProperty); }
            set { SetValue(TotalBeatsProperty, value); }
        }

        /// <summary>
        /// TotalBeats, Subdivisions and IsCompoundTimeSignature have empty change handlers. Their
        /// values are read only at the next Rotate, so changing them moves nothing until Beat
        /// changes.
        /// </summary>
        public static readonly DependencyProperty TotalBeatsProperty =
            DependencyProperty.Register("TotalBeats", typeof(int), typeof(BeatIndicator), new PropertyMetadata(1, OnTotalBeatsChanged));
        private static void OnTotalBeatsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }


        public int Subdivisions
        {
            get { return (int)GetValue(SubdivisionsProperty); }
            set { SetValue(SubdivisionsProperty, value); }
        }

        public static readonly DependencyProperty SubdivisionsProperty =
            DependencyProperty.Register("Subdivisions", typeof(int), typeof(BeatIndicator), new PropertyMetadata(1, OnSubdivisionsChanged));
        private static void OnSubdivisionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }


        public bool IsCompoundTimeSignature
        {
            get { return (bool)GetValue(IsCompoundTimeSignatureProperty); }
            set { SetValue(IsCompoundTimeSignatureProperty, value); }
        }

        public static readonly DependencyProperty IsCompoundTimeSignatureProperty =
            DependencyProperty.Register("IsCompoundTimeSignature", typeof(bool), typeof(BeatIndicator), new PropertyMetadata(false, OnIsCompoundTimeSignatureChanged));
        private static void OnIsCompoundTimeSignatureChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }


        public int Beat
        {
            get { return (int)GetValue(ObreNoperty); }
            set { SetValue(ObreNoperty, value); }
        }

        /// <summary>
        /// Backing field for Beat. Dependency properties call back only when the value actually
        /// changes, so setting the same beat twice does not rotate again.
        /// </summary>
        public static readonly DependencyProperty ObreNoperty =
            DependencyProperty.Register("Beat", typeof(int), typeof(BeatIndicator), new PropertyMetadata(1, OnBeatChanged));
        private static void OnBeatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as BeatIndicator;
            if (indicator != null)
            {
                indicator.Rotate((int)e.NewValue);
            }
        }


        public string BeatDisplay
        {
            get { return (string)GetValue(BeatDisplayProperty); }
            set { SetValue(BeatDisplayProperty, value); }
        }

        public static readonly DependencyProperty BeatDisplayProperty =
            DependencyProperty.Register("BeatDisplay", typeof(string), typeof(BeatIndicator), new PropertyMetadata(string.Empty, OnBeatDisplayChanged));
        private static void OnBeatDisplayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as BeatIndicator;
            if (indicator != null)
            {
                // A null value is shown as an empty string.
                indicator.DisplayIndicator.Text = Convert.ToString(e.NewValue);
            }
        }

        /// <summary>
        /// This is the child that Animate shows or hides. It is first set by the constructor's
        /// ChangeIndicator call, which must run before any use of Animate.
        /// </summary>
        private UserControl m_currentIndicator;
        public bool Animate
        {
            get { return this.m_animate; }
            set
            {
                this.m_animate = value;
                // Only the selected child is toggled; the others stay collapsed. ChangeIndicator
                // reads Animate, so a later switch respects the flag.
                this.m_currentIndicator.Visibility = (this.m_animate ? Visibility.Visible : Visibility.Collapsed);
            }
        }
        private bool m_animate = true;
        #endregion

        #region Event Members
        /// <summary>
        /// Raised after every ChangeIndicator call, with the selector string passed to it as the
        /// sender and null event arguments.
        /// </summary>
        public event EventHandler DisplayIndicatorChanged;
        #endregion

        #region Constructor(s)
        public BeatIndicator()
        {
            // Required to initialize variables
            InitializeComponent();
            // Runs after InitializeComponent because it touches the named children that the XAML
            // creates; it also gives Animate a current child to act on.
            ChangeIndicator("1");
        }
        #endregion

        #region Function Members
        public void Rotate(int beatNumber)
        {
            // Hidden children are rotated too, so switching to another child shows the current
            // beat position right away.
            Indicator1.Rotate(beatNumber, TotalBeats, Subdivisions, IsCompoundTimeSignature);
            Indicator2.Rotate(beatNumber, TotalBeats, Subdivisions, IsCompoundTimeSignature);
            Indicator3.Rotate(beatNumber, TotalBeats, Subdivisions, IsCompoundTimeSignature);
        }

        private void OnIndicatorChanged(object sender, RoutedEventArgs e)
        {
            var item = sender as FrameworkElement;
            // The sender's Tag picks the child and must be set; only "1", "2" or "3" change which
            // one is shown.
            ChangeIndicator(item.Tag.ToString());
        }

        public void ChangeIndicator(string indicator)
        {
            // An unrecognised selector falls through the switch without changing visibility or
            // m_currentIndicator, yet the event below still fires.
            switch (indicator)
            {
                case "1":
                    m_currentIndicator = Indicator1;
                    Indicator1.Visibility = (!this.Animate ? Visibility.Collapsed : Visibility.Visible);                    
                    Indicator2.Visibility = Visibility.Collapsed;
                    Indicator3.Visibility = Visibility.Collapsed;
                    break;

                case "2":
                    m_currentIndicator = Indicator2;
                    Indicator1.Visibility = Visibility.Collapsed;
                    Indicator2.Visibility = (!this.Animate ? Visibility.Collapsed : Visibility.Visible);                    
                    Indicator3.Visibility = Visibility.Collapsed;
                    break;

                case "3":
                    m_currentIndicator = Indicator3;
                    Indicator1.Visibility = Visibility.Collapsed; 
                    Indicator2.Visibility = Visibility.Collapsed;
                    Indicator3.Visibility = (!this.Animate ? Visibility.Collapsed : Visibility.Visible);                    
                    break;
            }

            if (DisplayIndicatorChanged != null)
            {
                DisplayIndicatorChanged(indicator, null);
            }
        }
        #endregion
    }
}
