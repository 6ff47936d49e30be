// Stand-in, desktop build only: Silverlight's System.Windows.Threading.DispatcherTimer. With no
// UI thread here, it ticks one tick after another on its own thread, every Interval, from Start
// until Stop.
using System.Threading;

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        private ManualResetEvent m_stopped;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            if (m_stopped != null)
                return;

            var stopped = new ManualResetEvent(false);
            m_stopped = stopped;
            var thread = new Thread(() =>
            {
                while (!stopped.WaitOne(Interval))
                {
                    if (Tick != null)
                        Tick(this, EventArgs.Empty);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            if (m_stopped != null)
            {
                m_stopped.Set();
                m_stopped = null;
            }
        }
    }
}
