/*
 * Sample helpers for the synth: they mix two samples, map note numbers to hertz, and pack float
 * samples into interleaved 16-bit PCM bytes.
 */
using System;
using Microsoft.Xna.Framework;

namespace ObreNo.MetronomeEngine
{
    public static class SoundHelper
    {
        public static float MixSamples(float a, float b)
        {
            // Same-sign samples are combined as a + b minus the magnitude of their product: 0.5
            // and 0.5 give 0.75, and -0.5 and -0.5 give -0.75. Samples of opposite sign just add.
            if (a < 0f && b < 0f)
                return a + b - (a * b) / (-1f);
            else if (a > 0f && b > 0f)
                return a + b - (a * b) / 1f;
            else
                return a + b;
        }

        public static float NoteToFrequency(int note)
        {
            // Note 9 gives 440 Hz and each step is a semitone, so 21 gives 880 and -3 gives 220.
            return (float)(440.0 * Math.Pow(2.0, (note - 9) / 12f));
        }

        public static void ConvertBuffer(float[,] from, byte[] to)
        {
            int channels = from.GetLength(0);
            int frames = from.GetLength(1);

            for (int frame = 0; frame < frames; ++frame)
            {
                for (int channel = 0; channel < channels; ++channel)
                {
                    float f = MathHelper.Clamp(from[channel, frame], -1f, 1f);
                    // Clamped to ±1; positive values scale by 32767 and negative values by 32768,
                    // so -1 maps to -32768.
                    short value = (short)(f >= 0f ? f * Int16.MaxValue : f * Int16.MinValue * -1f);

                    int index = frame * channels * 2 + channel * 2;
                    // Bytes follow the host's byte order. The index is frame x channels x 2, so
                    // the target array must hold two bytes per channel for every frame.
                    if (!BitConverter.IsLittleEndian)
                    {
                        to[index] = (byte)(value >> 8);
                        to[index + 1] = (byte)(value);
                    }
                    else
                    {
                        to[index] = (byte)(value);
                        to[index + 1] = (byte)(value >> 8);
                    }
                }
            }
        }
    }
}
