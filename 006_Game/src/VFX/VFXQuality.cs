namespace Game.VFX
{
    /// <summary>
    /// The quality levels of the visual effects, lowest first; the performance options give them
    /// as numbers.
    /// </summary>
    public enum VFXQuality
    {
        Low,
        Middle,
        High,
        VeryHigh,
        Ultra,
    }
}
