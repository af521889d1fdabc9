namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// How AntiSpill keeps a dynamic field's text within its bounds: FontReducing lowers the
    /// font size, Expanding widens, any other value squeezes.
    /// </summary>
    public enum AntiSpillType
    {
        Squeezing,
        FontReducing,
        Expanding,
        BitmapCleartype,
        VectorClearType,
    }
}
