/*
 * Moves a ball around an ellipse to show the current beat. On Loaded it sizes a Ball to a fifth of
 * Dimension, adds it to LayoutRoot, and works out the ellipse centre and radii from LayoutRoot's
 * size. Rotate then turns a beat number into an angle and places the ball with Canvas.SetLeft and
 * SetTop. Rotate depends on Loaded having run, because Center and Radius stay at zero until then.
 * Dimension also rescales the control relative to its 350-unit design size.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ObreNo.Common.Controls
{
    public partial class OrbitIndicator : UserControl
    {
        private const double DEFAULT_DIMENSION = 350.0;

        #region Fields
        private Point Center;
        /// <summary>
        /// Holds the horizontal and vertical semi-axes of the orbit in X and Y, not a position.
        /// </summary>
        private Point Radius;
        private Ball MyBall = new Ball();
        #endregion

        #region Property Members
        public double Dimension
        {
            get { return (double)GetValue(DimensionProperty); }
            set { SetValue(DimensionProperty, value); }
        }

        public static readonly DependencyProperty DimensionProperty =
            DependencyProperty.Register("Dimension", typeof(double), typeof(OrbitIndicator), new PropertyMetadata(DEFAULT_DIMENSION, OnDimensionChanged));
        private static void OnDimensionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = d as OrbitIndicator;
            if (indicator != null)
            {
                var scale = (double)e.NewValue / DEFAULT_DIMENSION;
                indicator.ScaleIndicator.ScaleX = scale;
                indicator.ScaleIndicator.ScaleY = scale;
            }
        }

        public double Angle { get; set; }
        #endregion

        #region Constructor(s)
        public OrbitIndicator()
        {
            // Required to initialize variables
            InitializeComponent();
            Loaded += OrbitIndicator_Loaded;
        }
        #endregion

        #region Function Members
        void OrbitIndicator_Loaded(object sender, RoutedEventArgs e)
        {
            // At the default Dimension of 350 the ball is 70 by 70.
            MyBall.Width = Dimension * 0.2;
            MyBall.Height = Dimension * 0.2;

            // Center is the ball's top-left position when it sits in the middle, so half the ball
            // size is subtracted; Height serves for X too because the ball is square.
            Center.X = (LayoutRoot.Width / 2) - (MyBall.Height / 2);
            Center.Y = (LayoutRoot.Height / 2) - (MyBall.Height / 2);

            LayoutRoot.Children.Add(MyBall);

            Radius.X = LayoutRoot.Width / 2;
            // The vertical radius is a third of the height against half the width, so a 350 by 350
            // layout gives radii of 175 and about 116.7, a flattened orbit.
            Radius.Y = LayoutRoot.Height / 3;

            Angle = 0.0;
        }

        public void Rotate(int beatNumber, int totalBeats, int subdivisions, bool isCompoundTimeSignature)
        {
            if (totalBeats > 1)
            {
                // Beats are spread evenly over a full turn starting at 0 degrees; with 4 beats the
                // step is 90, so beat 2 sits at 90 degrees. Angle 0 puts the ball right of centre,
                // and because canvas Y grows downward, rising angles move it clockwise.
                Angle = 360.0 / totalBeats * (beatNumber - 1);
            }
            else
            {
                Angle = 0.0;
            }
            double angleRad = Angle * Math.PI / 180.0;

            Canvas.SetLeft(MyBall, Center.X + Math.Cos(angleRad) * Radius.X);
            Canvas.SetTop(MyBall, Center.Y + Math.Sin(angleRad) * Radius.Y);
        }
        #endregion
    }
}
