namespace Ixtarex.Engine
{
    /// <summary>
    /// The curve MathUtils.TransformRange maps along.
    /// </summary>
    public enum MapTo
    {
        /// <summary>Straight: halfway in is halfway out.</summary>
        Linear,
        /// <summary>A quarter sine wave: fast at first, easing into the end.</summary>
        Sinus,
    }
}
