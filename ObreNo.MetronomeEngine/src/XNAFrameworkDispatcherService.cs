/*
 * Pumps the XNA framework from the UI dispatcher. As an application service, it runs
 * FrameworkDispatcher.Update on a timer between StartService and StopService; XNA audio needs
 * these calls for events such as BufferNeeded.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Xna.Framework;

namespace ObreNo.MetronomeEngine
{
    public class XNAFrameworkDispatcherService : IApplicationService
    {
        DispatcherTimer frameworkDispatcherTimer;

        public XNAFrameworkDispatcherService()
        {
            this.frameworkDispatcherTimer = new DispatcherTimer();
            // 333333 ticks of 100 ns each is about 33.3 ms, roughly 30 updates per second.
            this.frameworkDispatcherTimer.Interval = TimeSpan.FromTicks(333333);            
            this.frameworkDispatcherTimer.Tick += frameworkDispatcherTimer_Tick;            
            // One update at construction, before the timer first fires.
            FrameworkDispatcher.Update();
        }

        void frameworkDispatcherTimer_Tick(object sender, EventArgs e)
        {
            FrameworkDispatcher.Update();
        }

        void IApplicationService.StartService(ApplicationServiceContext context)
        {
            this.frameworkDispatcherTimer.Start();
        }

        void IApplicationService.StopService()
        {
            this.frameworkDispatcherTimer.Stop();
        }
    }
}
