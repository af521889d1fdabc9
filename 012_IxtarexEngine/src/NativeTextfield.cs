/*
 * Wraps a text field that lives in native code and is reached through a handle. The constructor
 * gets the handle from NativeTextfield_Construct, every accessor and method passes it as the first
 * argument of an imported function, and Dispose hands it to NativeTextfield_Destruct and zeroes
 * it. None of the core's settings is cached on the managed side, so each get asks the core again
 * and returns whatever it holds at that moment. A handle must exist before any property is
 * touched, which is why the sizing constructor chains to the empty one first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Holds the native core's text field: the text, its format and options, the measures the core
    /// makes of it, and its keyboard. Sizes are in twips (20 to a display unit). Each property
    /// and method calls the imported NativeTextfield_* function of the same name.
    /// </summary>
    public class NativeTextfield : DisplayObject, INativeReference
    {
        /// <summary>
        /// The keyboard the device shows for the field; crosses into native code as its int value.
        /// </summary>
        public enum SoftKeyboardType
        {
            /// <summary>
            /// Members are numbered by position, from Default as 0 to Phone as 4, and cross into
            /// native code as that int. Inserting or reordering members changes which keyboard the
            /// core is asked for.
            /// </summary>
            Default,
            Numeric,
            Email,
            Url,
            Phone,
        }

        /// <summary>
        /// "__Internal" makes the runtime look the function up in the program's own binary rather
        /// than in a separately loaded library, so the core must be linked into the app. Cdecl must
        /// match the native declaration, or arguments and the stack are read wrongly.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetWidth(IntPtr self, int value);

        /// <summary>
        /// Ints cross as 32-bit values with no conversion. The getter returns what the core holds,
        /// in the same units the setter took.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetWidth(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetHeight(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetHeight(IntPtr self);

        /// <summary>
        /// No range check is made on the managed side, so zero or negative limits reach the core
        /// exactly as given.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetMaxChars(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetMaxChars(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetMaxLines(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetMaxLines(IntPtr self);

        /// <summary>
        /// Font size crosses as a plain int, with no scaling applied here.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetFontSize(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetFontSize(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetLetterSpacing(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetLetterSpacing(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetLeading(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetLeading(IntPtr self);

        /// <summary>
        /// A color crosses as one packed int. How its channels are laid out is decided by the core,
        /// not by this wrapper.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetTextColor(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetTextColor(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetShadowColor(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetShadowColor(IntPtr self);

        /// <summary>
        /// A signed int, so a negative delta crosses unchanged.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetCSSStyleThemeFontSizeDelta(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetCSSStyleThemeFontSizeDelta(IntPtr self);

        /// <summary>
        /// No setter is imported for this or the measures that follow (text height, line count,
        /// scroll limits, length), so the managed side can only read them.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetTextWidth(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetTextHeight(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetNumLines(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetMaxHScroll(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetMaxVScroll(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetLength(IntPtr self);

        /// <summary>
        /// The managed string is converted to a null-terminated UTF-8 buffer that lives only for
        /// the call, so the core must copy it if it keeps the text. A null string crosses as a null
        /// pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetText(IntPtr self, [MarshalAs(UnmanagedType.LPUTF8Str)] string value);

        /// <summary>
        /// For a returned string, the marshaller reads UTF-8 up to the terminating zero and then
        /// frees the native buffer with CoTaskMemFree, so the core must return memory allocated to
        /// match. A null pointer comes back as null.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        static extern string NativeTextfield_GetText(IntPtr self);

        /// <summary>
        /// Same marshalling as SetText. The markup is passed through as plain text, with no
        /// checking or parsing here.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetHtmlText(IntPtr self, [MarshalAs(UnmanagedType.LPUTF8Str)] string value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        static extern string NativeTextfield_GetHtmlText(IntPtr self);

        /// <summary>
        /// The restrict pattern crosses as UTF-8 text, and its meaning is applied by the core
        /// alone.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetRestrict(IntPtr self, [MarshalAs(UnmanagedType.LPUTF8Str)] string value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        static extern string NativeTextfield_GetRestrict(IntPtr self);

        /// <summary>
        /// The font name crosses as UTF-8 text. Whether the font exists is not checked on the
        /// managed side.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetFontName(IntPtr self, [MarshalAs(UnmanagedType.LPUTF8Str)] string value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        static extern string NativeTextfield_GetFontName(IntPtr self);

        /// <summary>
        /// UnmanagedType.U1 sends the bool as one byte (0 or 1), matching a one-byte native bool
        /// rather than the four-byte default that P/Invoke uses for bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetDisplayAsPassword(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        /// <summary>
        /// The returned byte is read as a bool: zero is false and any other value is true.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool NativeTextfield_IsDisplayAsPassword(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetMultiline(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool NativeTextfield_IsMultiline(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetWordWrap(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool NativeTextfield_IsWordWrap(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetAutoHeight(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool NativeTextfield_IsAutoHeight(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetEditable(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool NativeTextfield_IsEditable(IntPtr self);

        /// <summary>
        /// Focus state is set and read through the core like every other flag, with no managed copy
        /// kept.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetViewHasFocus(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool NativeTextfield_IsViewHasFocus(IntPtr self);

        /// <summary>
        /// Enums cross as their underlying int, so the core sees the member's position (None is 0,
        /// Pixel 1, Subpixel 2). The native enum must keep the same order.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetGridFitType(IntPtr self, NativeTextfieldGridFitType value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern NativeTextfieldGridFitType NativeTextfield_GetGridFitType(IntPtr self);

        /// <summary>
        /// Dynamic crosses as 0 and Input as 1, by position.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetTextfieldType(IntPtr self, NativeTextfieldType value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern NativeTextfieldType NativeTextfield_GetTextfieldType(IntPtr self);

        /// <summary>
        /// Left crosses as 0, through to Justify as 3.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetNativeTextAlign(IntPtr self, NativeTextAlign value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern NativeTextAlign NativeTextfield_GetNativeTextAlign(IntPtr self);

        /// <summary>
        /// Top crosses as 0, Middle as 1 and Bottom as 2.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetVAlign(IntPtr self, NativeTextfieldVAlign value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern NativeTextfieldVAlign NativeTextfield_GetVAlign(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetKeyboardType(IntPtr self, SoftKeyboardType value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern SoftKeyboardType NativeTextfield_GetKeyboardType(IntPtr self);

        /// <summary>
        /// Returns the new field's handle. Nothing here checks it for IntPtr.Zero.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr NativeTextfield_Construct();

        /// <summary>
        /// Within this class it is called only from Dispose, once per non-zero handle.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_ClearFilters(IntPtr self);

        /// <summary>
        /// Each channel is one byte, so every value is limited to 0 through 255 by its type.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_AddColorMatrixFilter(IntPtr self, byte r, byte g, byte b, byte a);

        /// <summary>
        /// Four multipliers, then four offsets, one byte each, in R, G, B, A order in both groups.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_AddColorMatrixFilter2(IntPtr self, byte multR, byte multG, byte multB, byte multA, byte addR, byte addG, byte addB, byte addA);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_UpdateCSSData(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_OpenKeyboardView(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool secure);

        /// <summary>
        /// Takes no handle, so it does not act on any one field.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetFocus();

        /// <summary>
        /// renderHandler is passed through untouched. data crosses by ref, so the core receives the
        /// caller's RenderNativeData for the length of the call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_Display(IntPtr self, IntPtr renderHandler, ref RenderNativeData data);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NativeTextfield_SetHScroll(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NativeTextfield_GetHScroll(IntPtr self);

        /// <summary>
        /// The line's text comes back as a UTF-8 string and is marshalled like GetText.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        static extern string NativeTextfield_GetLineText(IntPtr self, int lineIndex);

        /// <summary>
        /// A new, empty native field.
        /// </summary>
        public NativeTextfield()
        {
            // The handle is set before any accessor can run. Every property below passes it to
            // native code, so it must not be read before this line.
            this.Handler = NativeTextfield_Construct();
        }

        /// <summary>
        /// A native field sized to a movie's text definition (its bounds are in twips).
        /// </summary>
        public NativeTextfield(EditTextDefinition definition)
            : this()
        {
            // this() has already run, so the handle exists when these setters reach the core. With
            // bounds 2000 twips wide and 400 high, the field gets Width 2000 and Height 400, that
            // is 100 by 20 display units.
            this.Width = definition.Bounds.GetWidth();
            this.Height = definition.Bounds.GetHeight();
        }

        /// <summary>
        /// Explicit implementation: the handle is reachable through an INativeReference reference
        /// but is not a public member of the class.
        /// </summary>
        IntPtr INativeReference.Self { get { return this.Handler; } }

        /// <summary>
        /// The text field that shows this native field.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Whether a DISPOSE event for the field is waiting in the queue.
        /// </summary>
        public bool Pending_DISPOSE { get; set; }

        /// <summary>
        /// Raised when the user has changed the field's content (the core's edit callback is not
        /// joined yet: nothing raises it here).
        /// </summary>
        public event EventHandler ContentChanged;

        /// <summary>
        /// 'new' hides the inherited Width, so code that holds the field as a DisplayObject reaches
        /// the base member, not this one. Only a NativeTextfield-typed reference reads and sets the
        /// core's width.
        /// </summary>
        public new int Width
        {
            get { return NativeTextfield_GetWidth(this.Handler); }
            set { NativeTextfield_SetWidth(this.Handler, value); }
        }

        /// <summary>
        /// Hides the inherited Height in the same way as Width.
        /// </summary>
        public new int Height
        {
            get { return NativeTextfield_GetHeight(this.Handler); }
            set { NativeTextfield_SetHeight(this.Handler, value); }
        }

        /// <summary>
        /// Read back from the core, so the getter reports what the core kept, not necessarily what
        /// was last set.
        /// </summary>
        public int MaxChars
        {
            get { return NativeTextfield_GetMaxChars(this.Handler); }
            set { NativeTextfield_SetMaxChars(this.Handler, value); }
        }

        /// <summary>
        /// Like MaxChars, it is passed through unchecked.
        /// </summary>
        public int MaxLines
        {
            get { return NativeTextfield_GetMaxLines(this.Handler); }
            set { NativeTextfield_SetMaxLines(this.Handler, value); }
        }

        public int FontSize
        {
            get { return NativeTextfield_GetFontSize(this.Handler); }
            set { NativeTextfield_SetFontSize(this.Handler, value); }
        }

        public int LetterSpacing
        {
            get { return NativeTextfield_GetLetterSpacing(this.Handler); }
            set { NativeTextfield_SetLetterSpacing(this.Handler, value); }
        }

        public int Leading
        {
            get { return NativeTextfield_GetLeading(this.Handler); }
            set { NativeTextfield_SetLeading(this.Handler, value); }
        }

        public int TextColor
        {
            get { return NativeTextfield_GetTextColor(this.Handler); }
            set { NativeTextfield_SetTextColor(this.Handler, value); }
        }

        public int ShadowColor
        {
            get { return NativeTextfield_GetShadowColor(this.Handler); }
            set { NativeTextfield_SetShadowColor(this.Handler, value); }
        }

        public int CSSStyleThemeFontSizeDelta
        {
            get { return NativeTextfield_GetCSSStyleThemeFontSizeDelta(this.Handler); }
            set { NativeTextfield_SetCSSStyleThemeFontSizeDelta(this.Handler, value); }
        }

        /// <summary>
        /// Each read is a native call that asks the core again, so reading it in a loop costs one
        /// call per read.
        /// </summary>
        public int TextWidth
        {
            get { return NativeTextfield_GetTextWidth(this.Handler); }
        }

        public int TextHeight
        {
            get { return NativeTextfield_GetTextHeight(this.Handler); }
        }

        /// <summary>
        /// The number of lines the core has laid the text out in. It pairs with GetLineText for
        /// walking the lines.
        /// </summary>
        public int NumLines
        {
            get { return NativeTextfield_GetNumLines(this.Handler); }
        }

        public int MaxHScroll
        {
            get { return NativeTextfield_GetMaxHScroll(this.Handler); }
        }

        public int MaxVScroll
        {
            get { return NativeTextfield_GetMaxVScroll(this.Handler); }
        }

        /// <summary>
        /// Asked of the core directly rather than taken from Text, so no string is built to get it.
        /// </summary>
        public int Length
        {
            get { return NativeTextfield_GetLength(this.Handler); }
        }

        /// <summary>
        /// Each get builds a new managed string from the core's UTF-8 text, so two reads give equal
        /// but separate string objects.
        /// </summary>
        public string Text
        {
            get { return NativeTextfield_GetText(this.Handler); }
            set { NativeTextfield_SetText(this.Handler, value); }
        }

        /// <summary>
        /// Shares the core's content with Text. Both are separate calls, and neither is stored
        /// here.
        /// </summary>
        public string HtmlText
        {
            get { return NativeTextfield_GetHtmlText(this.Handler); }
            set { NativeTextfield_SetHtmlText(this.Handler, value); }
        }

        public string Restrict
        {
            get { return NativeTextfield_GetRestrict(this.Handler); }
            set { NativeTextfield_SetRestrict(this.Handler, value); }
        }

        public string FontName
        {
            get { return NativeTextfield_GetFontName(this.Handler); }
            set { NativeTextfield_SetFontName(this.Handler, value); }
        }

        /// <summary>
        /// Changes only how the core shows the text. Text still returns what the core holds.
        /// </summary>
        public bool DisplayAsPassword
        {
            get { return NativeTextfield_IsDisplayAsPassword(this.Handler); }
            set { NativeTextfield_SetDisplayAsPassword(this.Handler, value); }
        }

        public bool Multiline
        {
            get { return NativeTextfield_IsMultiline(this.Handler); }
            set { NativeTextfield_SetMultiline(this.Handler, value); }
        }

        public bool WordWrap
        {
            get { return NativeTextfield_IsWordWrap(this.Handler); }
            set { NativeTextfield_SetWordWrap(this.Handler, value); }
        }

        public bool AutoHeight
        {
            get { return NativeTextfield_IsAutoHeight(this.Handler); }
            set { NativeTextfield_SetAutoHeight(this.Handler, value); }
        }

        public bool Editable
        {
            get { return NativeTextfield_IsEditable(this.Handler); }
            set { NativeTextfield_SetEditable(this.Handler, value); }
        }

        /// <summary>
        /// Setting it changes the core's flag only; it does not move the keyboard focus by itself.
        /// </summary>
        public bool ViewHasFocus
        {
            get { return NativeTextfield_IsViewHasFocus(this.Handler); }
            set { NativeTextfield_SetViewHasFocus(this.Handler, value); }
        }

        public NativeTextfieldGridFitType GridFitType
        {
            get { return NativeTextfield_GetGridFitType(this.Handler); }
            set { NativeTextfield_SetGridFitType(this.Handler, value); }
        }

        public NativeTextfieldType TextfieldType
        {
            get { return NativeTextfield_GetTextfieldType(this.Handler); }
            set { NativeTextfield_SetTextfieldType(this.Handler, value); }
        }

        /// <summary>
        /// The property has the same name as its type. C# resolves NativeTextAlign to the type or
        /// to the property by context, so inside this class an unqualified NativeTextAlign can mean
        /// either.
        /// </summary>
        public NativeTextAlign NativeTextAlign
        {
            get { return NativeTextfield_GetNativeTextAlign(this.Handler); }
            set { NativeTextfield_SetNativeTextAlign(this.Handler, value); }
        }

        public NativeTextfieldVAlign VAlign
        {
            get { return NativeTextfield_GetVAlign(this.Handler); }
            set { NativeTextfield_SetVAlign(this.Handler, value); }
        }

        /// <summary>
        /// The keyboard chosen here crosses as its int value, as with the other enums.
        /// </summary>
        public SoftKeyboardType KeyboardType
        {
            get { return NativeTextfield_GetKeyboardType(this.Handler); }
            set { NativeTextfield_SetKeyboardType(this.Handler, value); }
        }

        /// <summary>
        /// Only horizontal scroll can be set here. MaxHScroll gives the core's upper limit.
        /// </summary>
        public int HScroll
        {
            get { return NativeTextfield_GetHScroll(this.Handler); }
            set { NativeTextfield_SetHScroll(this.Handler, value); }
        }

        /// <summary>
        /// The text of one line, as the core has broken the text into lines.
        /// </summary>
        public string GetLineText(int lineIndex)
        {
            // lineIndex is passed as given. No range check is made against NumLines on the managed
            // side.
            return NativeTextfield_GetLineText(this.Handler, lineIndex);
        }

        public void ClearFilters()
        {
            // Removes the core's filters on this field, with nothing kept on the managed side to
            // reset.
            NativeTextfield_ClearFilters(this.Handler);
        }

        public void AddColorMatrixFilter(byte r, byte g, byte b, byte a)
        {
            // The four channel bytes go straight to the core in R, G, B, A order.
            NativeTextfield_AddColorMatrixFilter(this.Handler, r, g, b, a);
        }

        public void AddColorMatrixFilter2(byte multR, byte multG, byte multB, byte multA, byte addR, byte addG, byte addB, byte addA)
        {
            // The multipliers and offsets keep their parameter order when passed to the core.
            NativeTextfield_AddColorMatrixFilter2(this.Handler, multR, multG, multB, multA, addR, addG, addB, addA);
        }

        public void UpdateCSSData()
        {
            // Takes no arguments beyond the handle, so whatever the core reads for its style data,
            // it gathers itself.
            NativeTextfield_UpdateCSSData(this.Handler);
        }

        public void OpenKeyboardView(bool secure)
        {
            // secure crosses as one byte, like the other bools.
            NativeTextfield_OpenKeyboardView(this.Handler, secure);
        }

        /// <summary>
        /// Hands the keyboard focus back to the device's view.
        /// </summary>
        public static void SetFocus()
        {
            // Static, with no handle, so it can be called with no field in hand.
            NativeTextfield_SetFocus();
        }

        internal void Display(IntPtr renderHandler, DisplayParams displayParams)
        {
            // Built from displayParams on each call, so the core always gets the current
            // parameters and nothing is reused between frames.
            RenderNativeData data = new RenderNativeData(displayParams);
            NativeTextfield_Display(this.Handler, renderHandler, ref data);
        }

        public override void Dispose()
        {
            // The zero check lets Dispose run more than once without destructing the same handle
            // twice.
            if (this.Handler != IntPtr.Zero)
            {
                NativeTextfield_Destruct(this.Handler);
                // Zeroing marks the field as released. Any property used after this passes
                // IntPtr.Zero to the core.
                this.Handler = IntPtr.Zero;
            }
            // The base is disposed after the native field, whether or not a handle was still held.
            base.Dispose();
        }
    }
}
