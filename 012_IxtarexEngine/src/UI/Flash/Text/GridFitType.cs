namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// How glyphs are fitted to the pixel grid. Cast to NativeTextfieldGridFitType, so the order
    /// must match it.
    /// </summary>
    public enum GridFitType
    {
        None,
        Pixel,
        Subpixel,
    }
}
