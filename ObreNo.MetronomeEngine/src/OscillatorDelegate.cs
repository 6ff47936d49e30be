namespace ObreNo.MetronomeEngine
{
    /// <summary>
    /// One sample of a waveform at the given time, such as Oscillator.Triangle.
    /// </summary>
    public delegate float OscillatorDelegate(float frequency, float time);
}
