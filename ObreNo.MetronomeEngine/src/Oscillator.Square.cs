/*
 * Adds the fundamental and the even harmonics 2 to 98, fifty sines in all, then scales the sum by
 * 1/2 x 1.5 = 0.75.
 */
using System;

namespace ObreNo.MetronomeEngine
{    
    public partial class Oscillator
    {
        public static float Square(float frequency, float time)
        {
            float retVal = (float)Math.Sin(2 * Math.PI * frequency * time);                        
                        
            for (int i = 2; i < 100; i+= 2)
            {
                retVal += (float)Math.Sin(i * 2 * Math.PI * frequency * time);
            }

            retVal *= 1f / 2 * 1.5f;

            return retVal;
        }
    }
}
