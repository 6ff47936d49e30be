// Small working replacement, phone build only, for the DialBasic dial that ControllerView names
// TempoDial, written from its callers: dragging turns it between MinValue and MaxValue and raises
// ValueChanged, letting go raises ValueChangeCompleted, and SetValue turns it without events.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DialBasic
{
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(double value)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }

    public class Dial : Grid
    {
        /// <summary>
        /// Degrees the knob turns from MinValue to MaxValue, centred on the top.
        /// </summary>
        private const double Sweep = 300;

        private readonly RotateTransform m_rotation = new RotateTransform();
        private double m_value;
        private bool m_dragging;

        public Dial()
        {
            Background = new SolidColorBrush(Colors.Transparent);

            var face = new Grid { RenderTransform = m_rotation, RenderTransformOrigin = new Point(0.5, 0.5) };
            face.Children.Add(new Ellipse { Stroke = (Brush)Application.Current.Resources["PhoneForegroundBrush"], StrokeThickness = 4 });
            face.Children.Add(new Ellipse
            {
                Width = 30,
                Height = 30,
                Margin = new Thickness(0, 10, 0, 0),
                VerticalAlignment = VerticalAlignment.Top,
                Fill = (Brush)Application.Current.Resources["PhoneAccentBrush"]
            });
            Children.Add(face);

            MouseLeftButtonDown += OnMouseLeftButtonDown;
            MouseMove += OnMouseMove;
            MouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        public double MinValue { get; set; }
        public double MaxValue { get; set; }

        public event EventHandler<ValueChangedEventArgs> ValueChanged;
        public event EventHandler<ValueChangedEventArgs> ValueChangeCompleted;

        public void SetValue(double value)
        {
            m_value = Math.Max(MinValue, Math.Min(MaxValue, value));
            double span = MaxValue - MinValue;
            m_rotation.Angle = span > 0 ? (m_value - MinValue) / span * Sweep - Sweep / 2 : 0;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_dragging = CaptureMouse();
            Turn(e.GetPosition(this));
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (m_dragging)
                Turn(e.GetPosition(this));
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!m_dragging)
                return;

            m_dragging = false;
            ReleaseMouseCapture();
            if (ValueChangeCompleted != null)
                ValueChangeCompleted(this, new ValueChangedEventArgs(m_value));
        }

        /// <summary>
        /// The angle of the touch around the centre, 0 at the top and clockwise, picks the value.
        /// </summary>
        private void Turn(Point position)
        {
            double angle = Math.Atan2(position.X - ActualWidth / 2, ActualHeight / 2 - position.Y) * 180 / Math.PI;
            angle = Math.Max(-Sweep / 2, Math.Min(Sweep / 2, angle));
            SetValue(MinValue + (angle + Sweep / 2) / Sweep * (MaxValue - MinValue));

            if (ValueChanged != null)
                ValueChanged(this, new ValueChangedEventArgs(m_value));
        }
    }
}
