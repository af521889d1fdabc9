using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Calls into the native core's Flash player that belong to no one native object: each one
    /// calls the imported FlashEngine_* function of the same name.
    /// </summary>
    internal static class FlashEngineCalls
    {
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void FlashEngine_TextfieldSetGlyphTransforms(IntPtr handler, ref GlyphTransformList transforms);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void FlashEngine_TextfieldSetGlyphTransform(IntPtr handler, int index, ref GlyphTransform transform);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void FlashEngine_UITextfieldSetHandlerInstance(IntPtr textfield, IntPtr handler);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void FlashEngine_TextfieldSetRenderCallback(IntPtr handler, IntPtr callback);

        /// <summary>
        /// Sets the transforms of a field's first glyphs, one for each entry of the list. The native
        /// side copies them, as it does a single slot's, so the list's pin is freed after the call.
        /// </summary>
        public static void TextfieldSetGlyphTransform(IntPtr handler, GlyphTransformList transforms)
        {
            try
            {
                FlashEngine_TextfieldSetGlyphTransforms(handler, ref transforms);
            }
            finally
            {
                transforms.pin.Free();
            }
        }

        /// <summary>
        /// Sets the transform of one glyph slot of a field.
        /// </summary>
        public static void TextfieldSetGlyphTransform(IntPtr handler, int index, GlyphTransform transform)
        {
            FlashEngine_TextfieldSetGlyphTransform(handler, index, ref transform);
        }

        /// <summary>
        /// Links a native text field to the display object's handler that shows it.
        /// </summary>
        public static void UITextfieldSetHandlerInstance(IntPtr textfield, IntPtr handler)
        {
            FlashEngine_UITextfieldSetHandlerInstance(textfield, handler);
        }

        public static void TextfieldSetRenderCallback(IntPtr handler, IntPtr callback)
        {
            FlashEngine_TextfieldSetRenderCallback(handler, callback);
        }
    }
}
