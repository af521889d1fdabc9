namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// Gives a native field the kind that its movie's definition asks for: a field the user may
    /// not edit shows dynamic text, any other takes input.
    /// </summary>
    public static class UISkinStyle
    {
        public static void Apply(NativeTextfield nativeTextfield, EditTextDefinition definition)
        {
            nativeTextfield.TextfieldType = definition.FlashEditTextFlags.NOEDIT ? NativeTextfieldType.Dynamic : NativeTextfieldType.Input;
        }
    }
}
