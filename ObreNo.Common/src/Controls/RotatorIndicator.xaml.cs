/*
 * A beat indicator that turns a pointer around a circle, driving a scale transform and a rotate
 * transform defined in the control's XAML. Dimension scales the control against a 350-unit design
 * size through the change callback. Rotate moves the pointer to an evenly spaced position for each
 * main beat of the measure and leaves it in place on subdivision ticks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Diagnostics;

namespace ObreNo.Common.Controls
{
    public partial class RotatorIndicator : UserControl
    {
        private const double DEFAULT_DIMENSION = 350;
        public double Dimension
        {
            get { return (double)GetValue(DimensionProperty); }
            set { SetValue(DimensionProperty, value); }
        }

        public static readonly DependencyProperty DimensionProperty =
            DependencyProperty.Register("Dimension", typeof(double), typeof(RotatorIndicator), 
            new PropertyMetadata(DEFAULT_DIMENSION, OnDimensionChanged));

        private static void OnDimensionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Debug.Assert(d is RotatorIndicator);

            RotatorIndicator rotator = d as RotatorIndicator;

            if (rotator != null)
            {
                // For example, a Dimension of 700 gives a scale of 2 on both axes.
                double scale = (double)e.NewValue/RotatorIndicator.DEFAULT_DIMENSION;
                rotator.ScaleIndicator.ScaleX = scale;
                rotator.ScaleIndicator.ScaleY = scale;
            }

            
        }

        public double Angle
        {
            get { return RotateIndicator.Angle; }
            set { RotateIndicator.Angle = value; }
        }
        public RotatorIndicator()
        {
            InitializeComponent();

            
        }

        public void Rotate(int beatNumber, int totalBeats, int subdivisions, bool isCompoundTimeSignature)
        {
             // adjust subdivisions for compound time signatures
            if (isCompoundTimeSignature && subdivisions > 3)
            {
                // Integer division, as in the needle: 9 subdivisions becomes 3.
                subdivisions /= 3;
            }
            
            // Determine if this is a main beat (as opposed to a subdivision)
            int mod = (beatNumber - 1) % subdivisions;

            if (mod == 0)
            {
                // Main beats are spaced evenly around the circle. With 4 beats, beat 1 is at 0
                // degrees, beat 2 at 90 and beat 4 at 270. A beat count of zero or less resets the
                // pointer to 0 degrees.
                if (totalBeats > 0)
                    RotateIndicator.Angle = (360.0 / totalBeats) * (beatNumber - 1);
                else
                    RotateIndicator.Angle = 0d;
            }
        }

        
            
    }
}
