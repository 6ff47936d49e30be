// Small working replacement, both builds, for the ShakeGestures library, written from its
// callers: while Active it reads the accelerometer through AccelerometerHelper and raises
// ShakeGesture when enough strong moves come close together.
using System;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Applications.Common;

namespace ShakeGestures
{
    public class ShakeGestureEventArgs : EventArgs
    {
    }

    public sealed class ShakeGesturesHelper
    {
        /// <summary>
        /// A move is a reading whose strength differs from gravity (1 g) by more than this.
        /// </summary>
        private const double MoveThreshold = 0.7;

        /// <summary>
        /// Moves further apart than this start a new count.
        /// </summary>
        private static readonly TimeSpan MoveWindow = TimeSpan.FromSeconds(1);

        private static readonly ShakeGesturesHelper m_instance = new ShakeGesturesHelper();

        private bool m_active;
        private bool m_inMove;
        private int m_moves;
        private DateTime m_lastMove;

        private ShakeGesturesHelper()
        {
            MinimumRequiredMovesForShake = 3;
        }

        public static ShakeGesturesHelper Instance
        {
            get { return m_instance; }
        }

        public event EventHandler<ShakeGestureEventArgs> ShakeGesture;

        public int MinimumRequiredMovesForShake { get; set; }

        public bool Active
        {
            get { return m_active; }
            set
            {
                if (value == m_active)
                    return;

                m_active = value;
                m_moves = 0;
                if (value)
                    AccelerometerHelper.Instance.ReadingChanged += OnReadingChanged;
                else
                    AccelerometerHelper.Instance.ReadingChanged -= OnReadingChanged;
                AccelerometerHelper.Instance.Active = value;
            }
        }

        private void OnReadingChanged(object sender, AccelerometerReadingEventArgs e)
        {
            double strength = Math.Sqrt(e.X * e.X + e.Y * e.Y + e.Z * e.Z);
            bool moving = Math.Abs(strength - 1.0) > MoveThreshold;

            // One move lasts from the reading that crosses the threshold until one falls back.
            if (moving && !m_inMove)
            {
                DateTime now = DateTime.Now;
                m_moves = now - m_lastMove > MoveWindow ? 1 : m_moves + 1;
                m_lastMove = now;

                if (m_moves >= MinimumRequiredMovesForShake)
                {
                    m_moves = 0;
                    var handler = ShakeGesture;
                    if (handler != null)
                        handler(this, new ShakeGestureEventArgs());
                }
            }
            m_inMove = moving;
        }
    }
}
