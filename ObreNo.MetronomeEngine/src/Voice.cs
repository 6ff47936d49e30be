using Microsoft.Xna.Framework;

namespace ObreNo.MetronomeEngine
{
    /// <summary>
    /// A single note generator that writes oscillator samples into channel 0 of the synth's working
    /// buffer.
    /// </summary>
    public class Voice
    {
        float m_frequency;
        float m_time;
        float m_fadeMultiplier;
        int m_fadeCounter;

        readonly Synth m_synth;

        VoiceState m_state;

        enum VoiceState
        {
            Attack,
            Sustain,
            Release
        }

        public bool IsAlive 
        { 
            get;
            private set;
        }

        public Voice(Synth synth)
        {
            m_synth = synth;
        }

        private float m_volume = -1f;
       
        public void Start(float frequency)
        {
            Start(frequency, -1f);
        }
        
        /// <summary>
        /// Every start restarts the waveform at time 0. A negative volume leaves the synth volume
        /// alone; otherwise it is written to the synth on each processed sample.
        /// </summary>
        public void Start(float frequency, float volume)
        {
            m_frequency = frequency;
            m_time = 0f;
            m_fadeMultiplier = 0f;
            m_fadeCounter = 0;
            m_volume = volume;
           
            if (m_synth.FadeInDuration == 0)
                m_state = VoiceState.Sustain;
            else
                m_state = VoiceState.Attack;

            IsAlive = true;
        }

        /// <summary>
        /// With no fade-out the voice goes silent at once. Otherwise it enters Release, with a
        /// counter scaled by how far the fade-in had got, and dies when the fade-out ends.
        /// </summary>
        public void Stop()
        {
            if (m_synth.FadeOutDuration == 0)
            {
                IsAlive = false;
            }
            else
            {
                // Let the voice fade away over time.
                m_fadeCounter = (int)((1f - m_fadeMultiplier) * m_synth.FadeOutDuration);
                m_state = VoiceState.Release;
            }
        }

        public void Process(float[,] workingBuffer)
        {
            if (IsAlive)
            {
                // Up to 780 samples per call, so the working buffer needs at least 780 frames.
                // Frames past the last written keep the cleared value.
                const int bufferSize = 780;

                for (int i = 0; i < bufferSize; ++i)
                {
                    float value = m_synth.Oscillator(m_frequency, m_time);

                    // Attack rises from 0 to 1 over FadeInDuration samples; Release falls to 0 over
                    // FadeOutDuration samples.
                    if (m_state == VoiceState.Attack)
                    {
                        m_fadeMultiplier = (float)m_fadeCounter++ / m_synth.FadeInDuration;
                        if (m_fadeCounter >= m_synth.FadeInDuration)
                            m_state = VoiceState.Sustain;
                    }
                    else if (m_state == VoiceState.Release)
                    {
                        m_fadeMultiplier = 1f - (float)m_fadeCounter++ / m_synth.FadeOutDuration;
                        if (m_fadeCounter >= m_synth.FadeOutDuration)
                        {
                            IsAlive = false;
                            break;
                        }
                    }
                    else
                    {
                        m_fadeMultiplier = 1f;
                    }

                    workingBuffer[0, i] = value * m_fadeMultiplier;

                    // Time advances 1/11025 s per sample whatever the effect's rate. 780 samples
                    // cover about 0.071 s of waveform.
                    m_time += 1f / 11025;

                    if (m_volume >= 0f)
                    {
                        m_synth.Volume = m_volume;
                    }
                }
            }
        }
    }
}
