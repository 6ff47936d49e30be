namespace ObreNo.MetronomeEngine
{
    /// <summary>
    /// Notes on the synth's scale, where note 9 is A 440 Hz and 12 notes make an octave.
    /// </summary>
    public enum Notes
    {
        B5 = 23,
        B6 = 35
    }
}
