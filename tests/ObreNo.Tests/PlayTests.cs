/*
 * Runs the AudioViewModel singleton's synth for real and checks what it produces: label order and
 * the notes chosen for each label, tick rate against tempo and subdivisions, pause and restart,
 * mute, the oscillators, voice fades, the filter and the meter rules. DispatcherFixture keeps
 * XNA's framework dispatcher pumping for the whole class. Timing is observed through
 * PropertyChanged for BeatCountDisplay, and private fields and the synth's beat method are reached
 * by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using ObreNo.Common.Data;
using ObreNo.MetronomeEngine;
using Xunit;

namespace ObreNo.Tests
{
    /// <summary>
    /// Pumps XNA's FrameworkDispatcher as App.xaml's lifetime object does on the phone.
    /// </summary>
    public class DispatcherFixture : IDisposable
    {
        /// <summary>
        /// StartService begins pumping in the constructor and StopService ends it in Dispose, so
        /// this one service spans every test in the class.
        /// </summary>
        private readonly IApplicationService m_service = new XNAFrameworkDispatcherService();

        public DispatcherFixture()
        {
            m_service.StartService(new ApplicationServiceContext());
        }

        public void Dispose()
        {
            // The model is a singleton that outlives this fixture, so it is paused before the
            // dispatcher stops.
            AudioViewModel.Instance.Pause();
            m_service.StopService();
        }
    }

    public class PlayTests : IClassFixture<DispatcherFixture>
    {
        private readonly AudioViewModel m_model;

        public PlayTests()
        {
            // Every test shares the model, so it is paused and its meter, tempo, accent and volume
            // are reset here. Subdivisions is not reset, so tests that depend on it set it
            // themselves.
            IsolatedStore.Clear();
            m_model = AudioViewModel.Instance;
            m_model.Pause();
            m_model.BeatsPerMeasure = 4;
            m_model.Tempo = 120;
            m_model.PlayAccentBeat = true;
            m_model.Volume = 100;
        }

        private static object Field(object target, string name)
        {
            // The field is looked up on the runtime type with NonPublic and Instance, so a private
            // field declared on a base type would not be found.
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Plays until count labels have changed, and gives each label with the note then chosen.
        /// </summary>
        private List<KeyValuePair<string, int>> Record(int count)
        {
            var beats = new List<KeyValuePair<string, int>>();
            var done = new ManualResetEventSlim();
            string label = null;
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (e.PropertyName != "BeatCountDisplay")
                    return;
                // The note for a label is chosen after the label is set, so it is read at the next.
                if (label != null && beats.Count < count)
                    beats.Add(new KeyValuePair<string, int>(label, (int)Field(m_model, "m_currentNote")));
                label = m_model.BeatCountDisplay;
                if (beats.Count == count)
                    done.Set();
            };
            m_model.PropertyChanged += handler;
            m_model.Play();
            // Twenty seconds is only a ceiling. At tempo 120 with 4 subdivisions there are 8 ticks
            // a second, so 32 labels take about four seconds.
            Assert.True(done.Wait(TimeSpan.FromSeconds(20)));
            m_model.Pause();
            m_model.PropertyChanged -= handler;
            return beats;
        }

        private int CountLabels(double tempo, int subdivisions, TimeSpan window)
        {
            m_model.Tempo = tempo;
            m_model.Subdivisions = subdivisions;
            int count = 0;
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (e.PropertyName == "BeatCountDisplay")
                    Interlocked.Increment(ref count);
            };
            m_model.Play();
            // The handler is attached only after half a second, so the start of playback is left
            // out and the count covers just the window.
            Thread.Sleep(500);
            m_model.PropertyChanged += handler;
            Thread.Sleep(window);
            m_model.PropertyChanged -= handler;
            m_model.Pause();
            return count;
        }

        [Fact]
        public void AtFourSubdivisionsTheLabelsComeInOrderWithTheirNotes()
        {
            m_model.Subdivisions = 4;

            var beats = Record(32);

            // Recording starts at an arbitrary point in the 16-label measure. The first "1" is
            // therefore at index 15 or lower, and 17 labels from it always fit in the 32 recorded.
            int start = beats.FindIndex(b => b.Key == "1");
            var labels = beats.GetRange(start, 17).ConvertAll(b => b.Key);
            var notes = beats.GetRange(start, 17).ConvertAll(b => b.Value);
            Assert.Equal("1 e & a 2 e & a 3 e & a 4 e & a 1".Split(' '), labels);
            // With the accent on, the downbeat gets 33, beats 2 to 4 get 22, each & gets 9, each a
            // gets 5 and each e gets 0.
            Assert.Equal(new[] { 33, 0, 9, 5, 22, 0, 9, 5, 22, 0, 9, 5, 22, 0, 9, 5, 33 }, notes);
        }

        [Fact]
        public void WithoutTheAccentBeatOnePlaysTheDefaultNote()
        {
            m_model.Subdivisions = 2;
            m_model.PlayAccentBeat = false;

            var beats = Record(4);

            Assert.Contains(new KeyValuePair<string, int>("1", 22), beats);
            Assert.Contains(new KeyValuePair<string, int>("&", 9), beats);
            Assert.DoesNotContain(beats, b => b.Value == 33);
        }

        [Fact]
        public void TheTickFollowsTheTempoAndTheSubdivisions()
        {
            var window = TimeSpan.FromSeconds(2);

            int slow = CountLabels(60, 2, window);
            int fast = CountLabels(180, 4, window);

            // 2 ticks a second against 12.
            Assert.InRange(slow, 2, 6);
            // Tempo times subdivisions over 60 gives 2 ticks a second against 12, a ratio of 6.
            // The range of 4 to 8 allows for ticks lost at the edges of the window.
            Assert.InRange((double)fast / slow, 4.0, 8.0);
        }

        [Fact]
        public void PauseStopsTheBeatsAndRestartKeepsAPausedSynthPaused()
        {
            m_model.Subdivisions = 4;
            m_model.Play();
            Thread.Sleep(300);
            Assert.True(m_model.IsRunning);

            m_model.RestartSynth();
            Assert.True(m_model.IsRunning);

            m_model.Pause();
            Assert.False(m_model.IsRunning);
            // RestartSynth keeps the running state it finds, so a paused model is not started
            // again.
            m_model.RestartSynth();
            Assert.False(m_model.IsRunning);

            int changes = 0;
            PropertyChangedEventHandler handler = (sender, e) => changes++;
            m_model.PropertyChanged += handler;
            // Half a second without any PropertyChanged shows that no beat timer is left running
            // after the restart.
            Thread.Sleep(500);
            m_model.PropertyChanged -= handler;
            Assert.Equal(0, changes);
        }

        [Fact]
        public void MuteStaysMutedWhileClicksPlay()
        {
            m_model.Subdivisions = 2;
            m_model.IsMuted = true;
            m_model.Tempo = 100;
            // Mute and the tempo change come before the restart, and four labels are then
            // recorded, so the checks below run after clicks have actually played.
            m_model.RestartSynth();

            Record(4);

            // The private effect inside the private m_synth is read, so the level is checked on
            // the playing sound effect instance itself.
            var effect = (Microsoft.Xna.Framework.Audio.SoundEffectInstance)Field(Field(m_model, "m_synth"), "effect");
            Assert.True(m_model.IsMuted);
            Assert.Equal(0f, m_model.Volume);
            Assert.Equal(0f, effect.Volume);

            m_model.IsMuted = false;
            Assert.Equal(100f, m_model.Volume);
            // The model's volume runs from 0 to 100 and the effect's from 0 to 1, so 100 maps to
            // 1.
            Assert.Equal(1f, effect.Volume);
        }

        [Fact]
        public void EachOscillatorGivesAWaveformThatIsNotSilent()
        {
            var synth = (Synth)Field(m_model, "m_synth");
            foreach (WaveType wave in Enum.GetValues(typeof(WaveType)))
            {
                m_model.Oscillator = wave;
                float peak = 0;
                // Samples 780 points spaced 1/11025 apart at note 22's frequency. A peak above 0.1
                // counts as non-silent.
                for (int i = 0; i < 780; i++)
                    peak = Math.Max(peak, Math.Abs(synth.Oscillator(SoundHelper.NoteToFrequency(22), i / 11025f)));
                Assert.True(peak > 0.1f, wave.ToString());
            }
            // Puts the shared model back on the default oscillator for later tests.
            m_model.Oscillator = WaveType.Triangle;
        }

        [Fact]
        public void AVoiceFadesInAndAReleasedVoiceFadesOutAndDies()
        {
            // Both fade lengths equal the buffer length of 780, so one Process call covers a whole
            // fade in or fade out.
            var synth = new Synth(4, 120) { FadeInDuration = 780, FadeOutDuration = 780 };
            var voice = new Voice(synth);
            var buffer = new float[1, 780];

            voice.Start(SoundHelper.NoteToFrequency(22));
            voice.Process(buffer);
            Assert.Equal(0f, buffer[0, 0]);
            Assert.NotEqual(0f, buffer[0, 779]);

            voice.Stop();
            Array.Clear(buffer);
            voice.Process(buffer);
            // One buffer after Stop is enough to end the voice. That buffer starts audible and has
            // faded to near zero by its end.
            Assert.False(voice.IsAlive);
            Assert.NotEqual(0f, buffer[0, 0]);
            Assert.InRange(buffer[0, 778], -0.01f, 0.01f);
        }

        [Fact]
        public void TheQuarterTempoWaveAndTheLowpassFilterShapeTheSamples()
        {
            Assert.Equal(-2 / Math.PI, Oscillator.QuarterTempo(2.5f, 1f), 5);

            var buffer = new float[1, 3] { { 1f, 1f, 1f } };
            float last = 0f;
            // A constant input of 1 rises through the filter from 0.01 and grows sample by sample.
            // last is left at the final sample so the state carries into the next buffer.
            Oscillator.LowpassFilter(buffer, ref last);
            Assert.Equal(0.01f, buffer[0, 0], 5);
            Assert.True(buffer[0, 0] < buffer[0, 1] && buffer[0, 1] < buffer[0, 2]);
            Assert.Equal(buffer[0, 2], last);
        }

        [Fact]
        public void TheMeterRulesFollowBeatsAndSubdivisions()
        {
            m_model.BeatsPerMeasure = 5;
            m_model.Subdivisions = 4;
            // With 5 beats and 4 subdivisions the rules give 3 breakdown notes, 6 breakdown
            // subdivisions and 20 ticks per measure, and the meter is not compound.
            Assert.Equal(3, m_model.BreakdownNotes);
            Assert.Equal(6, m_model.BreakdownSubdivisions);
            Assert.Equal(20, m_model.TotalBeats);
            Assert.False(m_model.IsCompoundTimeSignature);

            m_model.Subdivisions = 3;
            Assert.Equal(4, m_model.BreakdownSubdivisions);
            Assert.Equal(new[] { "1", "&", "a", "2" }, Labels(4));

            m_model.BeatsPerMeasure = 6;
            // Six beats count as compound at 3 and 4 subdivisions but not at 2, as the switch to 2
            // and back to 4 shows.
            Assert.True(m_model.IsCompoundTimeSignature);
            Assert.Equal(3, m_model.BreakdownSubdivisions);
            m_model.Subdivisions = 2;
            Assert.False(m_model.IsCompoundTimeSignature);
            Assert.Equal(new[] { "1", "&", "2", "&" }, Labels(4));

            // Compound time with more than 3 subdivisions counts them in threes.
            m_model.Subdivisions = 4;
            Assert.True(m_model.IsCompoundTimeSignature);
            Assert.Equal(new[] { "1", "2", "3" }, Labels(3));

            // The counter runs through the whole measure before it wraps.
            m_model.BeatsPerMeasure = 3;
            m_model.Subdivisions = 1;
            Assert.Equal("1 2 3 1", Count(4));
            m_model.Subdivisions = 2;
            Assert.Equal("1 & 2 & 3 & 1", Count(7));
        }

        /// <summary>
        /// Rewinds the synth and raises its beat event as each generated buffer does.
        /// </summary>
        private string Count(int ticks)
        {
            var synth = (Synth)Field(m_model, "m_synth");
            var raise = typeof(Synth).GetMethod("RaiseOnBeatNumberChanged", BindingFlags.NonPublic | BindingFlags.Instance);
            // Reset rewinds the synth's counter, so the first raise shows beat 1.
            synth.Reset();
            var labels = new string[ticks];
            for (int i = 0; i < ticks; i++)
            {
                // Each call advances one tick and updates BeatCountDisplay before it returns, so
                // the label can be read straight after.
                raise.Invoke(synth, null);
                labels[i] = m_model.BeatCountDisplay;
            }
            return string.Join(" ", labels);
        }

        private string[] Labels(int count)
        {
            var labels = new string[count];
            for (int i = 0; i < count; i++)
                labels[i] = m_model.GetSubdivisionPattern(i + 1);
            return labels;
        }

        [Fact]
        public void SoundEffectPlayerLoadsItsSoundsAndPlaysTheTap()
        {
            var player = new SoundEffectPlayer();

            // Click is played once before the loop, and the loop then plays every member of
            // Sounds, including Click. The test passes if no call throws.
            player.Play(Sounds.Click);
            foreach (Sounds sound in Enum.GetValues(typeof(Sounds)))
                player.Play(sound);
        }
    }
}
