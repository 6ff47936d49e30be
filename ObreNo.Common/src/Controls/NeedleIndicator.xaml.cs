/*
 * A beat indicator that swings a needle from side to side, driving a scale transform and a rotate
 * transform defined in the control's XAML. Setting Dimension scales the whole control against a
 * 350-unit design size through the change callback. Rotate flips the needle between -30 and +30
 * degrees on each main beat and leaves it in place on subdivision ticks. The needle starts at -30
 * degrees after the constructor runs, so the first main beat swings it to +30.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Diagnostics;

namespace ObreNo.Common.Controls
{
    public partial class NeedleIndicator : UserControl
    {
        private const double DEFAULT_DIMENSION = 350;
        public double Dimension
        {
            get { return (double)GetValue(DimensionProperty); }
            set { SetValue(DimensionProperty, value); }
        }

        public static readonly DependencyProperty DimensionProperty =
            DependencyProperty.Register("Dimension", typeof(double), typeof(NeedleIndicator),
            new PropertyMetadata(DEFAULT_DIMENSION, OnDimensionChanged));

        private static void OnDimensionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Debug.Assert(d is NeedleIndicator);

            NeedleIndicator needle = d as NeedleIndicator;

            if (needle != null)
            {
                // The scale is relative to the 350 default: a Dimension of 175 gives 0.5 on both
                // axes, which keeps the aspect ratio.
                double scale = (double)e.NewValue / NeedleIndicator.DEFAULT_DIMENSION;
                needle.ScaleIndicator.ScaleX = scale;
                needle.ScaleIndicator.ScaleY = scale;
            }
        }

        public double Angle
        {
            get { return RotateIndicator.Angle; }
            set { RotateIndicator.Angle = value; }
        }


        /// <summary>
        /// This is both the start angle and the reference angle. Rotate compares the current angle
        /// to this exact value, so if Angle is set to any other value, the next main beat returns
        /// the needle to -30.
        /// </summary>
        private double m_rotateIndicatorAngle = -30;
        public NeedleIndicator()
        {
            InitializeComponent();

            RotateIndicator.Angle = m_rotateIndicatorAngle;
        }

        public void Rotate(int beatNumber, int totalBeats, int subdivisions, bool isCompoundTimeSignature)
        {
            // adjust subdivisions for compound time signatures
            if (isCompoundTimeSignature && subdivisions > 3)
            {
                // Integer division: 6 subdivisions becomes 2, so every second tick counts as a
                // main beat.
                subdivisions /= 3;
            }
            
            // Determine if this is a main beat (as opposed to a subdivision)
            int mod = (beatNumber - 1) % subdivisions;

            // A zero remainder marks a main beat. With 2 subdivisions, beats 1, 3 and 5 swing the
            // needle and beats 2 and 4 leave it. Zero subdivisions makes the modulo throw
            // DivideByZeroException.
            if (mod == 0)
            {
                if(RotateIndicator.Angle == m_rotateIndicatorAngle)
                    RotateIndicator.Angle = m_rotateIndicatorAngle * -1;
                else
                    RotateIndicator.Angle = m_rotateIndicatorAngle;
            }
        }
    }
}
