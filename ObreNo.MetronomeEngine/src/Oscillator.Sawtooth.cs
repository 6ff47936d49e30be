/*
 * Sums the first five harmonics with amplitude 1/(kπ) for harmonic k, a truncated Fourier series
 * of a sawtooth; at t = 0 every term, and so the result, is 0.
 */
using System;

namespace ObreNo.MetronomeEngine
{
    public partial class Oscillator
    {
        public static float Sawtooth(float frequency, float time)
        {
            float retVal = (float)(1 / Math.PI * Math.Sin(1 * 2 * Math.PI * frequency * time) +
                1 / (2 * Math.PI) * Math.Sin(2 * 2 * Math.PI * frequency * time) +
                1 / (3 * Math.PI) * Math.Sin(3 * 2 * Math.PI * frequency * time) +
                1 / (4 * Math.PI) * Math.Sin(4 * 2 * Math.PI * frequency * time) +
                1 / (5 * Math.PI) * Math.Sin(5 * 2 * Math.PI * frequency * time));

            return retVal;
        }
    }
}
