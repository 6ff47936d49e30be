/*
 * Draws a beat pointer that swings through a half circle. Rotate maps a beat number onto an angle
 * between 0 and 180 degrees. The Dimension property rescales the whole control relative to its
 * 350-unit design size by updating a scale transform.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObreNo.Common.Controls
{
    public partial class BallIndicator : UserControl
    {
        private const double DEFAULT_DIMENSION = 350.0;

        #region Property Members
        public double Dimension
        {
            get { return (double)GetValue(DimensionProperty); }
            set { SetValue(DimensionProperty, value); }
        }

        public static readonly DependencyProperty DimensionProperty =
            DependencyProperty.Register("Dimension", typeof(double), typeof(BallIndicator), new PropertyMetadata(DEFAULT_DIMENSION, OnDimensionChanged));
        private static void OnDimensionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as BallIndicator;
            if (indicator != null)
            {
                // Scale is proportional to the design size, e.g. Dimension 175 gives 175 / 350 =
                // 0.5 on both axes, which keeps the aspect ratio.
                var scale = (double)e.NewValue / DEFAULT_DIMENSION;
                indicator.ScaleIndicator.ScaleX = scale;
                indicator.ScaleIndicator.ScaleY = scale;
            }
        }

        public double Angle
        {
            // Reads and writes the rotate transform directly, so Angle is not a dependency
            // property and cannot be a binding target.
            get { return RotateIndicator.Angle; }
            set { RotateIndicator.Angle = value; }
        }
        #endregion

        #region Constructor(s)
        public BallIndicator()
        {
            // Required to initialize variables
            InitializeComponent();
        }
        #endregion

        #region Function Members
        public void Rotate(int beatNumber, int totalBeats, int subdivisions, bool isCompoundTimeSignature)
        {
            if (totalBeats > 1)
            {
                // The first beat sits at 0 degrees and the last at 180; with 4 beats the step is
                // 180 / 3 = 60, so beat 3 lands at 120.
                double angleOffset = 180.0 / (totalBeats - 1);
                RotateIndicator.Angle = angleOffset * (beatNumber - 1);
            }
            else
            {
                // A single beat would make the step divide by zero, so it is pinned to 0 instead.
                RotateIndicator.Angle = 0.0;
            }
        }
        #endregion
    }
}
