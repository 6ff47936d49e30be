// Small working replacement, both builds, for Microsoft.Phone.Applications.Common's
// AccelerometerHelper, written from its callers: one shared accelerometer that is started while
// Active and hands its readings on to ShakeGestures.
using System;
using Microsoft.Devices.Sensors;

namespace Microsoft.Phone.Applications.Common
{
    public sealed class AccelerometerHelper
    {
        private static readonly AccelerometerHelper m_instance = new AccelerometerHelper();

        private Accelerometer m_sensor;

        public static AccelerometerHelper Instance
        {
            get { return m_instance; }
        }

        public event EventHandler<AccelerometerReadingEventArgs> ReadingChanged;

        /// <summary>
        /// Switching it off and on again starts the sensor afresh.
        /// </summary>
        public bool Active
        {
            get { return m_sensor != null; }
            set
            {
                if (value == Active)
                    return;

                if (value)
                {
                    m_sensor = new Accelerometer();
                    m_sensor.ReadingChanged += OnSensorReadingChanged;
                    m_sensor.Start();
                }
                else
                {
                    m_sensor.ReadingChanged -= OnSensorReadingChanged;
                    m_sensor.Stop();
                    m_sensor = null;
                }
            }
        }

        private void OnSensorReadingChanged(object sender, AccelerometerReadingEventArgs e)
        {
            var handler = ReadingChanged;
            if (handler != null)
                handler(this, e);
        }
    }
}
