using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The native core's text input, as one for the whole device: the keyboard view that the
    /// focused field types into.
    /// </summary>
    public static class INativeTextfield
    {
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void INativeTextfield_CallDefocus();

        /// <summary>
        /// Takes the focus away from the field being typed into, which closes the keyboard.
        /// </summary>
        public static void CallDefocus()
        {
            INativeTextfield_CallDefocus();
        }
    }
}
