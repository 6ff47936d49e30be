/*
 * A plain sine of the given frequency at time t seconds, peaking at ±1.
 */
using System;

namespace ObreNo.MetronomeEngine
{
    public partial class Oscillator
    {
        public static float Sine(float frequency, float time)
        {
            return (float)Math.Sin(2 * Math.PI * frequency * time);
        }
    }
}
