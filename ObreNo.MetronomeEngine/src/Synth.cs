/*
 * Drives the click audio. Play sizes one buffer per tick from Tempo and Subdivisions and creates
 * an effect whose BufferNeeded handler keeps at most two buffers queued. Each GenerateBuffer
 * raises the beat event first, letting the subscriber swap notes through NoteOff and NoteOn. The
 * Voice then renders into a float buffer, which SoundHelper converts to 16-bit bytes. The beat
 * counter, voice and key-down flags are shared between these calls and the public controls; Stop
 * and Reset clear them, and the buffers exist only after the first Play.
 */
using System;
using ObreNo.Common.Events;
using Microsoft.Xna.Framework.Audio;

namespace ObreNo.MetronomeEngine
{
    /// <summary>
    /// Renders metronome clicks from one Voice into a DynamicSoundEffectInstance and raises a beat
    /// event for each buffer it generates.
    /// </summary>
    public class Synth
    {
        const float defaultVolume = 0.85f;

        private float frequency;
        private float time;
        private DynamicSoundEffectInstance effect;
        /// <summary>
        /// Ticks generated since the last reset; RaiseOnBeatNumberChanged turns this count into a
        /// 1-based position in the measure.
        /// </summary>
        private int beat = 0;
        private float measureEnvelopeFrequency = 0.0f;

        /// <summary>
        /// Kept between 0 and 1 by the Volume setter and applied to each effect that Play creates.
        /// </summary>
        private float m_volume = 1;

        public event EventHandler<BeatNumberChangedEventArgs> OnBeatNumberChanged;        

        public int Subdivisions { get; set; }
        public int BeatsPerMeasure { get; set; }
        public int BeatNote { get; set; }

        public int BreakdownNotes 
        { 
            get
            {
                // Half the beats rounded up: 5 gives 3, and 4 gives 2.
                return BeatsPerMeasure / 2 + BeatsPerMeasure % 2;
            }
        }

        /// <summary>
        /// Even beat counts keep the subdivision count; odd counts turn each pair into three. With
        /// 5 beats, 4 subdivisions give 6 and 3 give 4.
        /// </summary>
        public int BreakdownSubdivisions 
        { 
            get
            {
                int remainingNotes = BeatsPerMeasure % 2;

                if (remainingNotes == 0)
                {
                    return Subdivisions;
                }
                else
                {
                    return (((Subdivisions / 2) * 3) + (Subdivisions % 2));
                }
            }
        }

        public bool IsCompoundTimeSignature
        {
            get
            {
                // 6 beats with 3 subdivisions qualifies, and so does 3 with 3; 4 beats never do.
                return Subdivisions > 2 && BeatsPerMeasure > 2 && BeatsPerMeasure % 3 == 0;
            }
        }        

        public double Tempo { get; set; }

        public float Volume 
        { 

            get
            {
                return m_volume;
            } 
            set
            {
                m_volume = Microsoft.Xna.Framework.MathHelper.Clamp(value, 0, 1);
                if (effect != null)
                {
                    float volume = effect.Volume;
                    bool isRunning = IsRunning;
                    // While playing, the effect is paused for the volume change and resumed
                    // afterwards.
                    if (isRunning)
                        effect.Pause();

                    if (volume != value)
                        effect.Volume = m_volume;

                    if (isRunning)
                        effect.Resume();
                }
            }
        }

        private Voice voice;

        public bool IsRunning
        {
            get
            {
                // A paused or stopped effect, or no effect yet, counts as not running.
                return effect != null && effect.State == SoundState.Playing;
            }
            private set
            {
                if (effect != null && value)
                {
                    if (effect.State != SoundState.Playing)
                        effect.Play();
                }

                if (effect != null && !value)
                {
                    if (effect.State != SoundState.Stopped)
                        effect.Pause();
                }
            }
        }

        /// <summary>
        /// Integer arithmetic: 96000 / 60 = 1600, x 3 = 4800, / 2 = 2400 samples. A duration of 0
        /// makes the voice skip its attack or release.
        /// </summary>
        private float fadeInDuration = (96000 / 60) * 3 / 2;
        public int FadeInDuration
        {
            get
            {
                return (int)fadeInDuration;
            }
            set
            {
                fadeInDuration = value;
            }
        }

        private float fadeOutDuration = (96000 / 60) * 3 / 2;

        public int FadeOutDuration
        {
            get
            {
                return (int)this.fadeOutDuration;
            }
            set
            {
                this.fadeOutDuration = value;
            }
        }

        /// <summary>
        /// Called once per sample with the note frequency and the voice's time in seconds; it is
        /// Triangle until replaced.
        /// </summary>
        public OscillatorDelegate Oscillator { get; set; }

        /// <summary>
        /// Fills the frequency table for notes -127..127. The buffers are sized when the synth
        /// plays.
        /// </summary>
        public Synth(int beatsPerMeasure, double tempo)
        {
            BeatsPerMeasure = beatsPerMeasure;

            // Entry n + 127 holds note n, so the 255 slots cover notes -127 to 127.
            for (int n = -127; n < 128; ++n)
            {
                noteFrequencies[n + 127] = SoundHelper.NoteToFrequency(n);
            }

            this.Oscillator = MetronomeEngine.Oscillator.Triangle;
            this.voice = new Voice(this);

            // Starts at 1 so that a Play before any caller sets the count still has a nonzero
            // divisor.
            Subdivisions = 1;
            Tempo = tempo;
        }

        /// <summary>
        /// Beat 0 marks the start of a measure. The voice leaves the synth's volume alone.
        /// </summary>
        private void StartBeat(int beatNote)
        {
            if (beat == 0)
            {
                measureEnvelopeFrequency = 0.0f;
            }

            voice.Start(NoteToFrequency(beatNote));
        }

        public void Pause()
        {
            IsRunning = false;
        }

        public void Stop()
        {
            // IsRunning is false while paused, so a paused synth skips this block; Reset clears
            // the counter and voice on its own.
            if (this.IsRunning)
            {
                effect.Stop(true);
                this.IsRunning = false;
                voice.Stop();
                beat = 0;
                time = 0;
                frequency = 0;

                for (int n = 0; n < 128; ++n)
                    noteIsKeyDown[n] = false;
            }
        }

        /// <summary>
        /// Each Play resets state and creates a new 11025 Hz mono effect, at the synth's volume.
        /// One buffer is one tick of 60 / (Tempo x Subdivisions) seconds.
        /// </summary>
        public void Play()
        {
            Reset();

            // Samples per tick at 11025 Hz: Tempo 120 with 2 subdivisions gives 661500 / 240 =
            // 2756 samples, or 5512 bytes at two bytes per sample. The voice writes 780 frames, so
            // this count must stay at or above 780, which puts Tempo x Subdivisions at about 848
            // at most.
            int frameSamples = (int)(11025 * 60 / (Tempo * Subdivisions));
            buffer = new byte[frameSamples * 2];
            workingBuffer = new float[1, frameSamples];

            // Held in a local that the handler captures, so each handler serves the effect it was
            // created with.
            var effect = new DynamicSoundEffectInstance(11025, AudioChannels.Mono);
            effect.Volume = m_volume;
            this.effect = effect;

            effect.BufferNeeded += delegate(object sender, EventArgs ee)
            {
                // Returns without generating when two buffers are already queued, so the beat
                // counter advances only as buffers are submitted.
                if (effect.PendingBufferCount >= 2)
                {
                    return;
                }

                GenerateBuffer(buffer);

                effect.SubmitBuffer(buffer);
            };

            // Two buffers are queued before playing, which raises ticks 1 and 2 before any sound
            // is heard.
            GenerateBuffer(buffer);
            effect.SubmitBuffer(buffer);
            GenerateBuffer(buffer);
            effect.SubmitBuffer(buffer);
            effect.Play();
        }        


        float NoteToFrequency(int note)
        {
            if (note < -127 || note > 127)
            {
                throw new ArgumentOutOfRangeException("note");
            }

            return noteFrequencies[note + 127];
        }

        /// <summary>
        /// Each buffer raises the beat event once, whose handler picks the next note; the voice
        /// then writes its click at the start of the buffer.
        /// </summary>
        private void GenerateBuffer(byte[] buffer)
        {
            // Raised before the lock is taken; the handler's NoteOff takes the same lock.
            RaiseOnBeatNumberChanged();

            lock (this)
            {
                // Cleared so that frames past the voice's 780, and whole buffers with a dead
                // voice, are silent.
                Array.Clear(workingBuffer, 0, workingBuffer.Length);

                voice.Process(workingBuffer);

                SoundHelper.ConvertBuffer(workingBuffer, buffer);
            }
        }

        private float[] noteFrequencies = new float[255];
        private bool[] noteIsKeyDown = new bool[255];
        byte[] buffer;
        float[,] workingBuffer;

        public void NoteOn(int note)
        {
            int index = note + 127;

            // Accepts notes -125 to 126; any other note throws.
            if (index < 2 || index > 253)
            {
                throw new ArgumentOutOfRangeException("Note can only be between 71 and 183");
            }

            // A note already held is ignored until NoteOff clears its flag.
            if (!noteIsKeyDown[index])
            {
                noteIsKeyDown[index] = true;

                StartBeat(note);
            }
        }

        public void NoteOff(int note)
        {
            noteIsKeyDown[note + 127] = false;
            lock (this)
            {
                // Taken under the lock so the voice is not stopped partway through Process filling
                // a buffer.
                voice.Stop();
            }
        }

        void RaiseOnBeatNumberChanged()
        {
            if (OnBeatNumberChanged != null)
            {
                // The counter rises with every buffer and wraps through the measure's ticks,
                // 1..BeatsPerMeasure * Subdivisions; 4/4 with 2 subdivisions runs 1..8,1.
                OnBeatNumberChanged(this, new BeatNumberChangedEventArgs { BeatNumber = (beat++) % (BeatsPerMeasure * Subdivisions) + 1 });
            }
        }

        public void Reset()
        {                                    
            // Stop does nothing unless the synth is playing, so the counter and voice are cleared
            // below in every case.
            this.Stop();

            this.beat = 0;
            
            // A fresh voice drops any note or fade in progress, and it stays silent until the next
            // NoteOn.
            this.voice = new Voice(this);
                        
            // Indices 0 to 127 cover notes -127 to 0 only; their frequencies are recomputed and
            // their flags cleared.
            for (int n = 0; n < 128; ++n)
            {
                noteIsKeyDown[n] = false;
                noteFrequencies[n] = NoteToFrequency(n - 127);
            }
        }
    }
}
