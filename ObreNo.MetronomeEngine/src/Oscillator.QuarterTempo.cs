/*
 * Inverted sine of amplitude 2/π at a tenth of frequency, since π f t / 5 equals 2π (f/10) t.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace ObreNo.MetronomeEngine
{
    public partial class Oscillator
    {
        public static float QuarterTempo(float frequency, float time)
        {
            return (float)(-(2 / Math.PI) * Math.Sin(1.0 / 5 * Math.PI * frequency * time));
        }
    }
}
