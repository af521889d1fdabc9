/*
 * Wraps a native texture pointer for managed code: a private field holds the pointer, and almost
 * every member passes it, along with any string arguments copied to unmanaged ANSI memory and
 * freed afterwards, to a cdecl native entry point. Instances come from FromNative (not owned, so
 * Dispose leaves the native texture alone), from Create2DFromFile (owned), or from Create followed
 * by Load, which installs a texture read from a file. InitHandle stores the pointer and the
 * ownership flag, then registers ReleaseTextureHandle through ResourceHandle.Create. For owned
 * textures, Dispose raises Disposing, destroys the native texture and zeroes the pointer, after
 * which IsValid reports false. Size, level and state properties query native code on every read
 * instead of caching.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Logs;

namespace Ixtarex.Engine
{
  public class Texture : IDisposable, INativeReference
	{
		/// <summary>
		/// Bit flags that can be OR-ed together. Default is CreateMipmaps alone, which is the value
		/// both file loads in this class pass to the native loader.
		/// </summary>
		[Flags]
		public enum CreateOptions
		{
			None = 0,
			CreateMipmaps = 1,
			SRGB = 2,
			DontBind = 4,
			DontWaitForBind = 8,
			Default = CreateMipmaps
		};

    /// <summary>
    /// Passed unchanged to the native bind call. The parameterless Bind sends None.
    /// </summary>
    [Flags]
    public enum BindFlag
    {
      None = 0,
      KeepClientData = 1
    }

    /// <summary>
    /// Each InitHandle call replaces this with a fresh ResourceHandle.Create result, with
    /// ReleaseTextureHandle as its callback.
    /// </summary>
    private ResourceHandle resourceHandle;

    /// <summary>
    /// Raised by CloseHandle only when a non-zero pointer is being closed. It fires after disposed
    /// is set but before the native destruct, so handlers can still reach the native texture
    /// through Handle.
    /// </summary>
    protected event Action Disposing;
    private static int noNameId = 0;
    private nint cps;

    /// <summary>
    /// Zero until InitSelf or the Handle setter stores a pointer, and set back to zero by
    /// CloseHandle. The property getters below pass it straight to native code without checking it.
    /// </summary>
    [TemplateIgnore(true)]
    private nint self;
    private Action cpt;
    /// <summary>
    /// False for FromNative wrappers, which turns Dispose into a no-op; true for textures loaded
    /// from a file.
    /// </summary>
    private bool autoDestroy;
    /// <summary>
    /// Set by CloseHandle and never cleared. IsValid and Dispose both test it.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// Called only from CloseHandle. This is a different entry point from Texture_Release_private,
    /// which the resource-handle callback and Release_private use.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_Destruct(nint self);

    /// <summary>
    /// The bool parameters marked U1 cross as one byte, instead of the default four-byte
    /// marshalling of bool in platform invoke.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern nint Texture_CreateGlitchTexture_private(nint name, int width, int height, glitch.video.E_PIXEL_FORMAT format, [MarshalAs(UnmanagedType.U1)] bool mipMaps, [MarshalAs(UnmanagedType.U1)] bool onlyClientLevel0);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern nint Texture_CreateGlitchTextureArray_private(nint name, int width, int height, int sliceCount, glitch.video.E_PIXEL_FORMAT format, [MarshalAs(UnmanagedType.U1)] bool mipmaps, [MarshalAs(UnmanagedType.U1)] bool bind);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern nint Texture_CreateGlitchTexture3D_private(nint name, int width, int height, int depth, glitch.video.E_PIXEL_FORMAT format, [MarshalAs(UnmanagedType.U1)] bool mipMaps);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern nint Texture_CreateGlitchTextureCube_private(nint name, int width, int height, glitch.video.E_PIXEL_FORMAT format, [MarshalAs(UnmanagedType.U1)] bool mipMaps);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern nint Texture_LoadGlitchTexture_private(nint fileName, CreateOptions options);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern nint Texture_LoadGlitchTexture_private0(nint fileName, nint name, CreateOptions options);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern nint Texture_GetGlitchTexture_private(nint name);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_LoadGlitchSubTexture_private(nint texture, nint subTexture, int slice);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool Texture_LoadGlitchSubTexture_private0(nint texture, nint fileName, int slice);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern nint Texture_GetDebugName_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_SetDebugName_private(nint texture, nint value);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern nint Texture_GetName_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_SetName_private(nint texture, nint name);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetWidth_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetSizeInBytes_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetHeight_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetDepth_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern glitch.video.E_PIXEL_FORMAT Texture_GetPixelFormat_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern glitch.video.E_TEXTURE_TYPE Texture_GetTextureType_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetLevelWidth_private(nint texture, int level);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetLevelHeight_private(nint texture, int level);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetLevelDepth_private(nint texture, int level);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetLevelCount_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetLevelPitch_private(nint texture, int level);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetLevelSlicePitch_private(nint texture, int level);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetLevelSizeInBytes_private(nint texture, int level);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_SetPixels_private(nint texture, int level, nint data);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_SetCubePixels_private(nint texture, int level, glitch.video.E_TEXTURE_CUBE_MAP_FACE face, nint data);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_GetPixels_private(nint texture, int level, nint data);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_GetCubePixels_private(nint texture, int level, glitch.video.E_TEXTURE_CUBE_MAP_FACE face, nint data);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_GenerateMipMaps_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_Release_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_SetMagFilter_private(nint texture, glitch.video.E_TEXTURE_FILTER_TYPE filterType);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern glitch.video.E_TEXTURE_FILTER_TYPE Texture_GetMagFilter_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_SetMinFilter_private(nint texture, glitch.video.E_TEXTURE_FILTER_TYPE filterType);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern glitch.video.E_TEXTURE_FILTER_TYPE Texture_GetMinFilter_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_SetAnisotropy_private(nint texture, float value);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float Texture_GetAnisotropy_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_SetTextureFilter_private(nint texture, glitch.video.E_TEXTURE_FILTER_TYPE magFilterType, glitch.video.E_TEXTURE_FILTER_TYPE minFilterType, float anisotropy);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_SetWrapMode_private(nint texture, glitch.video.E_TEXTURE_CLAMP r, glitch.video.E_TEXTURE_CLAMP s, glitch.video.E_TEXTURE_CLAMP t);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetWrapMode_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int Texture_GetCompareMode_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool Texture_GetCompareRToTexture_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_SetCompare_private(nint texture, [MarshalAs(UnmanagedType.U1)] bool compareRToTexture, glitch.video.E_COMPARE_FUNC compareMode);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_Bind_private(nint texture, BindFlag flags);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_Save_private(nint texture, nint fileName);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_OnDataChanged(nint fileName);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool Texture_HasAlpha_private(glitch.video.E_PIXEL_FORMAT pf);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool Texture_IsSRGB_private(glitch.video.E_PIXEL_FORMAT pf);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool Texture_GetHasMipmaps_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool Texture_GetIsBound_private(nint texture);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float Texture_GetDefaultAnisotropy();

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void Texture_SetDefaultAnisotropy(float value);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool Texture_IsTexture2DArraySupported_private();

    /// <summary>
    /// Wraps a pointer that already exists. autoRelease becomes autoDestroy and decides whether
    /// Dispose destroys the native texture. Format is not assigned here, so it keeps the enum's
    /// default value.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected Texture(nint glitchTexture, bool autoRelease)
		{
      InitHandle(glitchTexture, autoRelease);
    }

    /// <summary>
    /// A texture around a native texture that the native side owns, or null for a zero handle.
    /// </summary>
    public static Texture FromNative(nint glitchTexture)
    {
      // A zero pointer yields null rather than a wrapper whose IsValid is false. Passing false
      // means disposing this wrapper never destroys the native texture.
      return glitchTexture == IntPtr.Zero ? null : new Texture(glitchTexture, false);
    }

    /// <summary>
    /// The native handles of this texture; the render target pool keys its targets by the first.
    /// </summary>
    public System.Collections.Generic.IEnumerable<long> NativeHandle
    {
      // Each read builds a new one-element array holding the pointer widened to long. After
      // disposal that element is zero.
      get { return new long[] { (long)self }; }
    }

    /// <summary>
    /// True while this texture has a native texture and is not disposed.
    /// </summary>
    public bool IsValid()
    {
      // Both tests matter, because the Handle setter can store a new pointer after disposal
      // without clearing disposed.
      return self != IntPtr.Zero && !disposed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void InitHandle(nint glitchTexture, bool autoRelease)
    {
      // The pointer and ownership flag are stored first, so they are already in place when this
      // instance is handed to ResourceHandle.Create.
      InitSelf(glitchTexture, autoRelease);
      resourceHandle = ResourceHandle.Create(this, ReleaseTextureHandle);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Texture_Disposing()
    {
    }

    #region textures managament
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ReleaseTextureHandle(nint handle)
		{
      Texture_Release_private(handle);
    }
    #endregion

    /// <summary>
    /// Starts without a native texture: self stays zero, and autoDestroy stays false until
    /// InitHandle(nint, bool) or InitSelf sets them.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected Texture(PixelFormat pixelFormat = PixelFormat.Unknown)
    {
      // Format is a get-only auto property, so it can only be assigned inside a constructor.
      Format = pixelFormat;
      // These are the virtual parameterless hooks. Called from the constructor, they run a derived
      // override before the derived constructor body, so an override cannot rely on fields that
      // body sets.
      InitHandle();
      InitSurfaces();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void InitHandle()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void InitSurfaces()
    {
    }

    /// <summary>
    /// Uses whatever Handle holds at call time, so a disposed or never-loaded texture sends a zero
    /// pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Bind(BindFlag flags)
    {
      Bind_private(Handle, flags);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Bind()
    {
      Bind(BindFlag.None);
    }

    /// <summary>
    /// Save_private copies the name to ANSI memory and frees it once the native save returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Save(string fileName)
    {
      Save_private(Handle, fileName);
    }

    public string SourceFileName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GenerateMipMaps()
    {
      GenerateMipMaps_private(Handle);
    }

    public int LevelCount
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Texture_GetLevelCount_private(self); }
    }
    /// <summary>
    /// Read from the native texture on every access.
    /// </summary>
    public int Width
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Texture_GetWidth_private(self); }
    }
    public int Height
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Texture_GetHeight_private(self); }
    }
    /// <summary>
    /// Byte size as the native side reports it, returned as an int.
    /// </summary>
    public int Size
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Texture_GetSizeInBytes_private(self); }
    }
    /// <summary>
    /// Set only by the pixel-format constructor. For example, Create gives Unknown, while
    /// FromNative and Create2DFromFile leave the enum default.
    /// </summary>
    public PixelFormat Format
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    /// <summary>
    /// Write-only. A null name reaches native code as a zero pointer; otherwise an ANSI copy is
    /// passed and freed after the call.
    /// </summary>
    public string Name
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        SetName_private(Handle, value);
      }
    }

    public bool HasMipmaps
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Texture_GetHasMipmaps_private(self); }
    }

    public bool IsBound
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Texture_GetIsBound_private(self); }
    }

    /// <summary>
    /// Unlike InitHandle, the setter only overwrites the pointer. It leaves autoDestroy, disposed
    /// and the resource handle as they were.
    /// </summary>
    protected nint Handle
    {
      get
      {
        return self;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        self = value;
      }
    }

    public TextureFilter Filter
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// The casts carry numeric values across unchanged, so each R, S and T value must line up with
    /// the matching native clamp value. They are passed in r, s, t order.
    /// </summary>
    public TextureWrap WrapMode
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        SetWrapMode_private(Handle, (glitch.video.E_TEXTURE_CLAMP)value.R, (glitch.video.E_TEXTURE_CLAMP)value.S, (glitch.video.E_TEXTURE_CLAMP)value.T);
      }
    }

    /// <summary>
    /// Item1 becomes the compareRToTexture flag, and Item2 is cast numerically to the native
    /// compare function.
    /// </summary>
    public (bool, CompareFunction) Compare
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        SetCompare_private(Handle, value.Item1, (glitch.video.E_COMPARE_FUNC)value.Item2);
      }
    }

    /// <summary>
    /// An explicit implementation, reachable only through INativeReference. It returns the same
    /// pointer as Handle.
    /// </summary>
    [TemplateIgnore(true)]
    nint INativeReference.Self
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return self; }
    }

    /// <summary>
    /// autoDestroy defaults to true, so callers get an owned texture unless they say otherwise. The
    /// disposed flag is not touched.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void InitSelf(nint _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CloseHandle()
		{
			// The zero check turns a second close into a no-op, so Texture_Destruct is never
			// called from here with a zero pointer.
			if (self != IntPtr.Zero)
			{
				// Set before the event, so a handler calling IsValid already gets false.
				disposed = true;
				Disposing?.Invoke();
				Texture_Destruct(self);
				// Zeroing the pointer makes later property reads and calls pass zero to native
				// code instead of a destroyed pointer.
				self = IntPtr.Zero;
			}
		}

    /// <summary>
    /// Calls made through IDisposable, such as a using block, land here and take the same path as
    /// the public Dispose.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IDisposable.Dispose()
    {
        Dispose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        // For a FromNative wrapper, autoDestroy is false, so nothing happens: disposed stays false
        // and IsValid stays true. For an owned texture, a second call finds disposed already true
        // and skips the work.
        if (!disposed && autoDestroy)
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Virtual so derived types can add their own cleanup. The base version ignores the disposing
    /// argument and only closes the native handle.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Dispose2(bool disposing)
    {
        CloseHandle();
    }

    /// <summary>
    /// Passes both native pointers and the slice index through unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void LoadGlitchSubTexture_private(nint texture, nint subTexture, int slice)
    {
        Texture_LoadGlitchSubTexture_private(texture, subTexture, slice);
    }

    #region properties
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void SetDebugName_private(nint texture, string value)
    {
        // Null becomes a zero pointer; otherwise an ANSI copy goes into unmanaged memory. The
        // finally block frees it even if the native call throws, so the pointer is valid only for
        // the duration of the call.
        IntPtr valuePtr = value == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(value);
        try
        {
            Texture_SetDebugName_private(texture, valuePtr);
        }
        finally
        {
            if (valuePtr != IntPtr.Zero) Marshal.FreeHGlobal(valuePtr);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void SetName_private(nint texture, string name)
    {
        // Follows the same copy-call-free pattern as SetDebugName_private, with the same null
        // handling.
        IntPtr namePtr = name == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(name);
        try
        {
            Texture_SetName_private(texture, namePtr);
        }
        finally
        {
            if (namePtr != IntPtr.Zero) Marshal.FreeHGlobal(namePtr);
        }
    }
    #endregion

    /// <summary>
    /// The data pointer and level index are passed as given. No size or level check happens on the
    /// managed side.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void SetPixels_private(nint texture, int level, nint data)
    {
        Texture_SetPixels_private(texture, level, data);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void SetCubePixels_private(nint texture, int level, glitch.video.E_TEXTURE_CUBE_MAP_FACE face, nint data)
    {
        Texture_SetCubePixels_private(texture, level, face, data);
    }

    /// <summary>
    /// The native call writes into the memory at data, which the caller supplies.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void GetPixels_private(nint texture, int level, nint data)
    {
        Texture_GetPixels_private(texture, level, data);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void GetCubePixels_private(nint texture, int level, glitch.video.E_TEXTURE_CUBE_MAP_FACE face, nint data)
    {
        Texture_GetCubePixels_private(texture, level, face, data);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void GenerateMipMaps_private(nint texture)
    {
        Texture_GenerateMipMaps_private(texture);
    }

    /// <summary>
    /// Makes the same native call as ReleaseTextureHandle. It does not go through CloseHandle, so
    /// neither disposed nor self changes.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void Release_private(nint texture)
    {
        Texture_Release_private(texture);
    }

    #region texture filter
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void SetMagFilter_private(nint texture, glitch.video.E_TEXTURE_FILTER_TYPE filterType)
    {
        Texture_SetMagFilter_private(texture, filterType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void SetMinFilter_private(nint texture, glitch.video.E_TEXTURE_FILTER_TYPE filterType)
    {
        Texture_SetMinFilter_private(texture, filterType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void SetAnisotropy_private(nint texture, float value)
    {
        Texture_SetAnisotropy_private(texture, value);
    }

    /// <summary>
    /// Sets the magnification filter, minification filter and anisotropy in a single native call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void SetTextureFilter_private(nint texture, glitch.video.E_TEXTURE_FILTER_TYPE magFilterType, glitch.video.E_TEXTURE_FILTER_TYPE minFilterType, float anisotropy)
    {
        Texture_SetTextureFilter_private(texture, magFilterType, minFilterType, anisotropy);
    }
    #endregion

    #region texture wrap
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void SetWrapMode_private(nint texture, glitch.video.E_TEXTURE_CLAMP r, glitch.video.E_TEXTURE_CLAMP s, glitch.video.E_TEXTURE_CLAMP t)
    {
        Texture_SetWrapMode_private(texture, r, s, t);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void SetCompare_private(nint texture, [MarshalAs(UnmanagedType.U1)] bool compareRToTexture, glitch.video.E_COMPARE_FUNC compareMode)
    {
        Texture_SetCompare_private(texture, compareRToTexture, compareMode);
    }
    #endregion

    /// <summary>
    /// The flags pass through unchanged, so KeepClientData reaches the native bind exactly as
    /// given.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void Bind_private(nint texture, BindFlag flags)
    {
        Texture_Bind_private(texture, flags);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void Save_private(nint texture, string fileName)
    {
        // A null file name is sent as a zero pointer; otherwise the ANSI copy is freed in finally.
        IntPtr fileNamePtr = fileName == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(fileName);
        try
        {
            Texture_Save_private(texture, fileNamePtr);
        }
        finally
        {
            if (fileNamePtr != IntPtr.Zero) Marshal.FreeHGlobal(fileNamePtr);
        }
    }

    /// <summary>
    /// Static and not tied to any texture: only the file name is handed to native code.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnDataChanged(string fileName)
    {
        IntPtr fileNamePtr = fileName == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(fileName);
        try
        {
            Texture_OnDataChanged(fileNamePtr);
        }
        finally
        {
            if (fileNamePtr != IntPtr.Zero) Marshal.FreeHGlobal(fileNamePtr);
        }
    }

    /// <summary>
    /// Write-only. It changes a native setting shared by all textures, not one texture.
    /// </summary>
    public static float DefaultAnisotropy
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        Texture_SetDefaultAnisotropy(value);
      }
    }

    /// <summary>
    /// A 2D texture read from the file, with mipmaps; null when the native side loads none.
    /// The native load takes no creation flags, so they change nothing here.
    /// </summary>
    public static Texture Create2DFromFile(string fileName, ResourceCreationFlags flags)
    {
      // A null name is passed as a zero pointer. The copy is freed in finally, whether the load
      // succeeds or not.
      IntPtr fileNamePtr = fileName == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(fileName);
      try
      {
        // Always loads with CreateOptions.Default, so mipmaps are requested whatever flags were
        // passed in.
        nint glitchTexture = Texture_LoadGlitchTexture_private(fileNamePtr, CreateOptions.Default);
        // The result is owned (autoRelease true), so disposing it destroys the native texture.
        return glitchTexture == IntPtr.Zero ? null : new Texture(glitchTexture, true);
      }
      finally
      {
        if (fileNamePtr != IntPtr.Zero) Marshal.FreeHGlobal(fileNamePtr);
      }
    }

    /// <summary>
    /// A texture with no native texture yet; Load gives it one from a file.
    /// </summary>
    public static Texture Create()
    {
      // new Texture() resolves to the pixel-format constructor with Unknown, because the other
      // constructor needs two arguments. IsValid stays false until Load succeeds.
      return new Texture();
    }

    /// <summary>
    /// Reads the file into this texture: the native texture loaded from it becomes this texture's.
    /// The native load takes no options, so they change nothing here.
    /// </summary>
    public void Load(string fileName, object options)
    {
      // Unlike the other string paths in this class, there is no explicit null check before the
      // copy.
      IntPtr fileNamePtr = Marshal.StringToHGlobalAnsi(fileName);
      try
      {
        // Whatever the loader returns, even zero, becomes self with autoDestroy true, and a new
        // ResourceHandle replaces the previous one. A zero result leaves IsValid false.
        InitHandle(Texture_LoadGlitchTexture_private(fileNamePtr, CreateOptions.Default), true);
      }
      finally
      {
        // Freed after the load returns, so the native side cannot keep using this pointer.
        Marshal.FreeHGlobal(fileNamePtr);
      }
    }
  }
}
