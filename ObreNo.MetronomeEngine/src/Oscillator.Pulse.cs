/*
 * Sums the first five harmonics of frequency at time t seconds, each with amplitude 0.3, so the
 * result stays within ±1.5 before ConvertBuffer clamps it.
 */
using System;
namespace ObreNo.MetronomeEngine
{
    public partial class Oscillator        
    {
        public static float Pulse(float frequency, float time)
        {
            float retVal = (float)(0.3 * Math.Sin(2 * Math.PI * frequency * time) + 0.3 * Math.Sin(2 * 2 * Math.PI * frequency * time) + 0.3 * Math.Sin(3 * 2 * Math.PI * frequency * time)
                + 0.3 * Math.Sin(4 * 2 * Math.PI * frequency * time) + 0.3 * Math.Sin(5 * 2 * Math.PI * frequency * time));

            return retVal;
        }
    }
}
