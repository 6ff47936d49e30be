namespace ObreNo.MetronomeEngine
{
    /// <summary>
    /// Subdivision counts 1 to 4, as MusicNotationMultiConverter matches them.
    /// </summary>
    public enum MusicNotation
    {
        Whole = 1,
        Half = 2,
        Quarter = 3,
        Eighth = 4
    }
}
