/*
 * Builds a periodic wave from sine arcs for the synth's Triangle oscillator. The phase is time
 * minus whole wavelengths, divided by one wavelength. Below 0.125 and from 0.875 up, the wave uses
 * the arc of amplitude 0.375π offset by 0.25; in between, it uses the negated arc offset by 0.875.
 * Then 0.5 is subtracted from the result. Example: 100 Hz at 0.0123 s gives phase 0.23 and arc
 * position 1.84, so the value is about 1.443 - 0.5 = 0.94. The value starts at 0.5, so a phase
 * matching no branch returns 0.
 */
using System;

namespace ObreNo.MetronomeEngine
{
    public partial class Oscillator
    {
        const float curve1XTimesAmplitudeMul = 0.375f;
        const float curve1XTimesAmplitude = curve1XTimesAmplitudeMul * (float)Math.PI;
        const float curve1XTimesFrequencyMul = 0.125f;
        const float curve1Offset = 0.25f;

        const float curve2XTimesAmplitudeMul = -0.375f;
        const float curve2XTimesAmplitude = curve2XTimesAmplitudeMul * (float)Math.PI;
        const float curve2XTimesFrequencyMul = 0.125f;
        const float curve2Offset = 0.875f;

        public static float Triangle(float frequency, float time)
        {
            float wavelength = 1f / frequency;

            int wavelengthNumber = (int)(time / wavelength);
            float accuTime = wavelength * wavelengthNumber;

            float timeWithinWave = (time - accuTime) / wavelength;

            float retVal = 0.5f;

            if (timeWithinWave < 0.125f)
            {
                float curve1X = timeWithinWave / curve1XTimesFrequencyMul;                    

                retVal = (float)(curve1XTimesAmplitude * Math.Sin(curve1X * Math.PI)) + curve1Offset;
            }
            else if (timeWithinWave < 0.875f)
            {
                float curve2X = timeWithinWave / curve2XTimesFrequencyMul;

                retVal = (float)(curve2XTimesAmplitude * Math.Sin(curve2X * Math.PI)) + curve2Offset;
            }
            else if (timeWithinWave <= 1f)
            {
                float curve3X = timeWithinWave / curve1XTimesFrequencyMul;                    

                retVal = (float)(curve1XTimesAmplitude * Math.Sin(curve3X * Math.PI)) + curve1Offset;
            }

            return retVal - 0.5f;
        }
    }
}
