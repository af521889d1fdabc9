namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// Whether a field shows text that the program sets (Dynamic) or text the user types (Input).
    /// Cast to and from NativeTextfieldType, so the order must match it.
    /// </summary>
    public enum TextfieldType
    {
        Dynamic,
        Input,
    }
}
