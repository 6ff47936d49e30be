using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using ObreNo.Common.Data;
using ObreNo.Common.Tools;
using ObreNo.MetronomeEngine;

namespace ObreNo.Examples
{
    /// <summary>
    /// Does the phone host's part and no more: starts the XNA dispatcher service, keeps the trial
    /// limit in force, and plays the metronome for a while.
    /// Usage: Metronome [tempo [subdivisions [seconds [sound]]]]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Runs from its own folder, where Config.xml lies, as it does in the application package.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);

            IApplicationService dispatcherService = new XNAFrameworkDispatcherService();
            dispatcherService.StartService(new ApplicationServiceContext());

            AudioViewModel model = AudioViewModel.Instance;
            if (PhoneUtilities.IsTrial)
            {
                PhoneUtilities.TrialModeTimeExpired += (sender, e) => model.Pause();
                PhoneUtilities.StartTrialModeTimer();
            }

            // Whatever is left out keeps its remembered setting.
            if (args.Length > 0)
                model.Tempo = double.Parse(args[0], CultureInfo.InvariantCulture);
            if (args.Length > 1)
                model.Subdivisions = int.Parse(args[1], CultureInfo.InvariantCulture);
            double seconds = args.Length > 2 ? double.Parse(args[2], CultureInfo.InvariantCulture) : 4;
            if (args.Length > 3)
                model.Oscillator = args[3].WaveTypeParse();

            Console.WriteLine("{0} BPM, {1} subdivisions, {2}, for {3} s", model.Tempo, model.Subdivisions, model.Oscillator, seconds);
            model.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "BeatCountDisplay")
                    Console.Write(model.BeatCountDisplay + " ");
            };

            model.Play();
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            model.Pause();
            Console.WriteLine();

            PhoneUtilities.StopTrialModeTimer();
            dispatcherService.StopService();
        }
    }
}
