namespace ObreNo.MetronomeEngine
{
    public partial class Oscillator
    {
        /// <summary>
        /// Smooths channel 0: each sample moves a hundredth of the way from the last output toward
        /// its input. volume carries the last output from one buffer into the next.
        /// </summary>
        public static void LowpassFilter(float[,] buffer, ref float volume) 
        {
            for (int i = 0; i < buffer.GetLength(1); ++i)
            {
                volume += (buffer[0, i] - volume) / 100f;
                buffer[0, i] = volume;
            }
        }
    }
}
