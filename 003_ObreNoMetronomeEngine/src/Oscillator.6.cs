namespace ObreNo.MetronomeEngine
{
    public partial class Oscillator
    {
        /// <summary>
        /// Changes only the first sample of channel 0, moving it toward the second by 100 times
        /// their difference.
        /// </summary>
        public static void LowpassFilter(float[,] buffer, ref float volume) 
        {
            buffer[0, 0] = buffer[0, 0] + 100f * (buffer[0, 1] - buffer[0, 0]);
        }
    }
}
