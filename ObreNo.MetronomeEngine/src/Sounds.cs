namespace ObreNo.MetronomeEngine
{
    /// <summary>
    /// The sounds that SoundEffectPlayer plays.
    /// </summary>
    public enum Sounds
    {
        Click,
        Woop,
        Cowbell,
        SoftSnare,
        LowClave,
        Pop,
        SnareShot
    }
}
