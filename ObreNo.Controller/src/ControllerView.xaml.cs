/*
 * Hosts the metronome's main controls and turns dial turns, arrow presses, typed text, tap-button
 * presses and shake gestures into tempo changes on the shared AudioViewModel singleton. Each route
 * rounds or clamps the tempo, writes it to the view model and keeps the dial in step, then either
 * restarts the synth or resets the view model and resumes play if it was running. Tap and shake
 * both derive the tempo from the time since the previous tap, kept in one shared field. Trial-mode
 * events pause playback and resume it only if it was playing when time ran out.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

using ObreNo.Common;
using ObreNo.Common.Controls;
using ObreNo.Common.Data;
using ObreNo.MetronomeEngine;

using DialBasic;
using ShakeGestures;

namespace ObreNo.Controller
{
    public partial class ControllerView : UserControl
    {
        /// <summary>
        /// Typed view over DataContext; the getter yields null if the context is anything other
        /// than an AudioViewModel.
        /// </summary>
        public AudioViewModel ViewModel
        {
            get { return DataContext as AudioViewModel; }
            set { DataContext = value; }
        }

        public PageOrientation Orientation
        {
            get
            {
                return m_orientation;
            }

            set
            {
                m_orientation = value;

                // A portrait value puts TempoGrid in row 1 under the indicator and draws it larger
                // (350); anything else moves the grid beside it in column 1 and shrinks the
                // indicator to 250.
                if ((m_orientation & PageOrientation.Portrait) == PageOrientation.Portrait)
                {
                    Grid.SetRow(TempoGrid, 1);
                    Grid.SetColumn(TempoGrid, 0);
                    BeatIndicator.Dimension = 350;                    
                    BeatIndicator.Margin = new Thickness(0, 6, 0, 0);
                }
                else
                {
                    Grid.SetRow(TempoGrid, 0);
                    Grid.SetColumn(TempoGrid, 1);
                    BeatIndicator.Dimension = 250;
                    BeatIndicator.Margin = new Thickness(-60, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Passes straight through to the beat indicator, so the indicator holds the only copy of
        /// this flag.
        /// </summary>
        public bool Animate
        {
            get { return BeatIndicator.Animate; }

            set { BeatIndicator.Animate = value; }
        }


        /// <summary>
        /// Records whether playback was running when trial time expired, so resuming restarts play
        /// only in that case.
        /// </summary>
        private bool m_wasRunning;
        private SoundEffectPlayer m_soundEffectPlayer;
        private PageOrientation m_orientation = PageOrientation.Portrait;

        public ControllerView()
        {
            InitializeComponent();

            // Binds the view to the single shared view model, so every handler below changes the
            // same instance as the rest of the app.
            ViewModel = AudioViewModel.Instance;

            Loaded += ControllerView_Loaded;

            PhoneUtilities.TrialModeTimeExpired += OnTrialModeTimeExpired;
            PhoneUtilities.TrialModeTimeResume += PhoneUtilities_TrialModeTimeResume;
            
            TempoDial.ValueChanged += TempoDial_ValueChanged;
            TempoDial.ValueChangeCompleted += TempoDial_ValueChangeCompleted;

            // Dial limits come from app settings; SetTempo clamps to these same values.
            TempoDial.MinValue = ApplicationContext.AppSettings.ToDouble("TempoDialMinValue");
            TempoDial.MaxValue = ApplicationContext.AppSettings.ToDouble("TempoDialMaxValue");
            
            TapButton.ManipulationStarted += TapButton_ManipulationStarted;
            TapButton.ManipulationCompleted += TapButton_ManipulationCompleted;

            ShakeGesturesHelper.Instance.ShakeGesture += Instance_ShakeGesture;
            // Two moves are enough to count as a shake, which then acts as one tap.
            ShakeGesturesHelper.Instance.MinimumRequiredMovesForShake = 2;

            m_soundEffectPlayer = new SoundEffectPlayer();
        }


        private void ControllerView_Loaded(object sender, RoutedEventArgs e)
        {
            // Restores the indicator last saved by BeatIndicator_DisplayIndicatorChanged,
            // completing the round trip through the view model.
            BeatIndicator.ChangeIndicator(ViewModel.BeatIndicator);
            BeatIndicator.TotalBeats = ApplicationContext.AppSettings.ToInt("BeatIndicatorSegments");
            BeatIndicator.DisplayIndicatorChanged += BeatIndicator_DisplayIndicatorChanged;

            TempoDial.SetValue(ViewModel.Tempo);
        }


        /// <summary>
        /// Locking stops the beat animation and cycles the accelerometer helper off and on;
        /// unlocking only restarts the animation.
        /// </summary>
        public void Locked(bool locked)
        {
            if (locked)
            {
                Animate = false;

                AccelerometerReset();                
            }
            else
                Animate = true;
        }

        private void AccelerometerReset()
        {
            Microsoft.Phone.Applications.Common.AccelerometerHelper.Instance.Active = false;
            Microsoft.Phone.Applications.Common.AccelerometerHelper.Instance.Active = true;
        }


        private void OnTrialModeTimeExpired(object sender, EventArgs e)
        {
            m_wasRunning = ViewModel.IsRunning;
            ViewModel.Pause();
        }

        private void PhoneUtilities_TrialModeTimeResume(object sender, EventArgs e)
        {
            if (m_wasRunning)
                ViewModel.Play();
        }

        private void TempoDial_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Rounds to whole beats while dragging; the synth restarts only once, on
            // ValueChangeCompleted, not on every step.
            ViewModel.Tempo = Math.Round(e.Value);
        }


        private void TempoDial_ValueChangeCompleted(object sender, ValueChangedEventArgs e)
        {
            ViewModel.RestartSynth();
        }


        private DateTime m_lastClick = DateTime.Now;
        
        /// <summary>
        /// Converts the gap since the previous tap into beats per minute, e.g. taps 0.5 s apart
        /// give 0.5/60 minutes and 1/0.008333 = 120.0; the timestamp is updated on each call, so
        /// each tap measures from the one before.
        /// </summary>
        private double TapCalc()
        {
            DateTime now = DateTime.Now;

            TimeSpan diff = now - m_lastClick;

            if (diff.Ticks > 150000000)
            {
                m_lastClick = now;
            }

            m_lastClick = now;

            // A long gap yields a tiny tempo, e.g. 20 s gives 3.0, which SetTempo then raises to
            // the dial minimum.
            double tempo = Math.Round(1/diff.TotalMinutes, 1);


            return tempo;
        }

        private void DoTap()
        {
            double tempo = TapCalc();
            SetTempo(tempo);
        }


        /// <summary>
        /// Clamps into the dial's range before writing both the view model and the dial, so the two
        /// never disagree.
        /// </summary>
        private void SetTempo(double tempo)
        {
            if (tempo > TempoDial.MaxValue) tempo = TempoDial.MaxValue;
            if (tempo < TempoDial.MinValue) tempo = TempoDial.MinValue;

            ViewModel.Tempo = tempo;
            TempoDial.SetValue(tempo);
        }


        void TapButton_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            m_soundEffectPlayer.Play(Sounds.Click);
            DoTap();

            // Ends the manipulation right away so the completed handler, which restarts the synth,
            // fires at once.
            e.Complete();
        }

        void TapButton_ManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            ViewModel.RestartSynth();
        }


        private void Instance_ShakeGesture(object sender, ShakeGestureEventArgs e)
        {
            // Queues the tap on the dial's dispatcher because it touches UI controls; the sound
            // plays at once, before the queued work runs.
            TempoDial.Dispatcher.BeginInvoke(() =>
                                       {
                                           // Running state is read before Reset so playback
                                           // resumes only if it was on.
                                           bool isRunning = ViewModel.IsRunning;
                                           DoTap();
                                           ViewModel.Reset();
                                           if (isRunning)
                                               ViewModel.Play();
                                       });
            m_soundEffectPlayer.Play(Sounds.Woop);
        }

        private void OnManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            // Marks the manipulation handled so it does not bubble further up the visual tree.
            e.Handled = true;
        }

        private void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            e.Handled = true;
        }

        private void OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            e.Handled = true;
        }

        private void RepeatButton_Click_Down(object sender, RoutedEventArgs e)
        {        
            // Steps down by one beat; SetTempo stops it at the dial minimum.
            double newTempo = ViewModel.Tempo - 1;
            bool isRunning = ViewModel.IsRunning;
            SetTempo(newTempo);
            ViewModel.Reset();
            if (isRunning)
                ViewModel.Play();
        }


        private void RepeatButton_Click_Up(object sender, RoutedEventArgs e)
        {
            // Steps up by one beat; SetTempo stops it at the dial maximum.
            double newTempo = ViewModel.Tempo + 1;
            bool isRunning = ViewModel.IsRunning;
            SetTempo(newTempo);
            ViewModel.Reset();
            if (isRunning)
                ViewModel.Play();
        }


        private void TempoDialText_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            // The parsed text is clamped below, so out-of-range entries snap to the nearest limit
            // before reaching the dial.
            double tempo = Util.IntParse(textBox.Text);

            double minTempo = ApplicationContext.AppSettings.ToDouble("TempoDialMinValue");
            double maxTempo = ApplicationContext.AppSettings.ToDouble("TempoDialMaxValue");

            if (tempo < minTempo)
                tempo = minTempo;

            else if (tempo > maxTempo)
                tempo = maxTempo;

            TempoDial.SetValue(tempo);
            ViewModel.Tempo = tempo;
            ViewModel.RestartSynth();

        }

        private void BeatIndicator_DisplayIndicatorChanged(object sender, EventArgs e)
        {
            // Stores the indicator's string form so it can be restored on the next Loaded.
            ViewModel.BeatIndicator = sender.ToString();
        }
    }
}
