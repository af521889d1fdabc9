/*
 * Wraps a native render target in a managed class, where most members hand the stored native
 * pointer to an exported C function. Each public constructor first creates the native object and
 * registers the wrapper in a pointer-keyed map through InitSelf. It then sets up the attachments
 * from pinned format, op and name arrays, from another target's cube face and mip level, or from
 * an antialiasing setting. Drawing goes through the BlitTexture overloads, which bind extra
 * textures onto the material, turn null arguments into zero pointers and OR in forceOptions.
 * Static free lists, a used set and a handle set track pooled targets by RenderTargetInfo and by
 * their colour texture's native handle. Disposal runs the handlers, takes the target out of the
 * pool, disposes its textures and destructs the native object when autoDestroy is set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Ixtarex.Engine.Graphics.Internal;
using Ixtarex.Templates;
using Ixtarex.Logs;
namespace Ixtarex.Engine
{
    /// <summary>
    /// A wrapper is usable only once InitSelf has stored its native pointer in self, and after
    /// disposal self is zero again.
    /// </summary>
    public unsafe class RenderTarget : IDisposable, INativeReference
    {
        /// <summary>
        /// Every entry point below is bound by name from "__Internal", which resolves against
        /// symbols linked into the running process, with the cdecl convention; bool arguments are
        /// marshalled as single bytes.
        /// </summary>
        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_Destruct", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_Destruct(IntPtr self);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_Construct", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern IntPtr RenderTarget_Construct(int displayId);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_Init_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern InitResult RenderTarget_Init_private(IntPtr self, int width, int height, IntPtr colorFormat, IntPtr loadOps, IntPtr storeOps, int colorFormatCount, int depthFormat, IntPtr colorTextureNames, [MarshalAsAttribute(UnmanagedType.I1)] bool depthAsTexture, [MarshalAsAttribute(UnmanagedType.I1)] bool mipmaps, [MarshalAsAttribute(UnmanagedType.I1)] bool canRead, [MarshalAsAttribute(UnmanagedType.I1)] bool cubeMap);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_Init_private0", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_Init_private0(IntPtr self, IntPtr target, int face, int mipmapLevel, [MarshalAsAttribute(UnmanagedType.I1)] bool shareDepthStencil);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_Init_private1", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_Init_private1(IntPtr self, IntPtr target, IntPtr faces, int faceCount, int mipmapLevel);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_Init_private2", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_Init_private2(IntPtr self, IntPtr target, int antialiasingSetting);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_GetDebugName_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern IntPtr RenderTarget_GetDebugName_private(IntPtr self);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_SetDebugName_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_SetDebugName_private(IntPtr self, IntPtr value);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_GetWidth_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern int RenderTarget_GetWidth_private(IntPtr self);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_GetHeight_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern int RenderTarget_GetHeight_private(IntPtr self);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_GetViewport_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_GetViewport_private(IntPtr self, IntPtr ret);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_SetViewport_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_SetViewport_private(IntPtr self, IntPtr rect);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_GetScissor_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_GetScissor_private(IntPtr self, IntPtr ret);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_SetScissor_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_SetScissor_private(IntPtr self, IntPtr rect);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_ShareDepthFromTarget_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_ShareDepthFromTarget_private(IntPtr self, IntPtr other);

        /// <summary>
        /// The attachment type travels as a plain int here, so callers cast AttachmentType to int
        /// first.
        /// </summary>
        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_GetTexture_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern IntPtr RenderTarget_GetTexture_private(IntPtr self, int type, int index);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_GetColorAttachmentCount_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern int RenderTarget_GetColorAttachmentCount_private(IntPtr self);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_GetPixelFormat_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern int RenderTarget_GetPixelFormat_private(IntPtr self, AttachmentType a, int index);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_SaveToFile_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_SaveToFile_private(IntPtr self, IntPtr fileName, int pixelFormat);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_BlitTexture_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_BlitTexture_private(IntPtr self, IntPtr texture0, int sx, int sy, int sw, int sh, int dx, int dy, int dw, int dh, IntPtr material, BlitTextureOptions options);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_BlitTexture_private0", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_BlitTexture_private0(IntPtr self, IntPtr texture0, IntPtr material, BlitTextureOptions options);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_BlitTexture_private1", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void RenderTarget_BlitTexture_private1(IntPtr self, IntPtr material, BlitTextureOptions options);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_ReadPixels_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern int RenderTarget_ReadPixels_private(IntPtr self, AttachmentType attachment, int index, int pixelFormat, FlipOp flip, IntPtr data);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_GetSizeInBytes_private", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern int RenderTarget_GetSizeInBytes_private(IntPtr self, AttachmentType a, int index, int pixelFormat);

        [DllImportAttribute("__Internal", EntryPoint = "RenderTarget_GetMaxColorAttachments", CallingConvention = CallingConvention.Cdecl), System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern int RenderTarget_GetMaxColorAttachments();

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void MyConstructNative(int displayId = -1)
        {
            var __self = RenderTarget_Construct(displayId);
            InitSelf(__self);
        }

        public enum InitResult
        {
            Ok = 0,
            SeparateDepthStencil = 1,
            Failed = 2,
        }

        /// <summary>
        /// These numbers cross into native calls as they stand, so each value has to match what the
        /// native side expects.
        /// </summary>
        public enum AttachmentType
        {
            Depth = 0,
            Stencil = 1,
            Color = 2,
            DepthStencil = 3,
            None = 255,
        }

        public enum FlipOp
        {
            Auto = 0,
            Flip = 1,
            NoFlip = 2,
        }

        /// <summary>
        /// One entry in a free list of the pool; the pool code here fills in only Target.
        /// </summary>
        private struct FreeRenderTargetInfo
        {
            public RenderTarget Target;
            public int FrameCount;
        }

        /// <summary>
        /// Key of the pool: targets share a free list only when every field matches, with the
        /// arrays compared element by element rather than by reference.
        /// </summary>
        private struct RenderTargetInfo : IEquatable<RenderTargetInfo>
        {
            public int Width;
            public int Height;
            public PixelFormat[] Formats;
            public RenderTargetLoadOp[] LoadOps;
            public RenderTargetStoreOp[] StoreOps;
            public DepthFormat DepthFormat;
            public RenderTargetOptions Options;

            public bool Equals(RenderTargetInfo other)
            {
                // Each array pair is equal when it is the same reference (two nulls included) or
                // when both are non-null with equal elements, so a null Formats never matches an
                // empty one. Two keys of 256x256 holding separate {RGBA8} arrays are equal.
                return Width == other.Width
                    && Height == other.Height
                    && DepthFormat.Equals(other.DepthFormat)
                    && Options.Equals(other.Options)
                    && (Formats == other.Formats || (Formats != null && other.Formats != null && Formats.SequenceEqual(other.Formats)))
                    && (LoadOps == other.LoadOps || (LoadOps != null && other.LoadOps != null && LoadOps.SequenceEqual(other.LoadOps)))
                    && (StoreOps == other.StoreOps || (StoreOps != null && other.StoreOps != null && StoreOps.SequenceEqual(other.StoreOps)));
            }

            public override bool Equals(object obj)
            {
                return obj is RenderTargetInfo other && Equals(other);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Only the sizes, the depth format, the options and the length of Formats feed
                    // the hash. Keys that differ only in format values or ops share a hash and are
                    // told apart by Equals. unchecked lets the multiply wrap on overflow. Example:
                    // Width 256 and Height 128 give 256*31+128 = 8064 before the remaining terms.
                    int hash = Width;
                    hash = hash * 31 + Height;
                    hash = hash * 31 + DepthFormat.GetHashCode();
                    hash = hash * 31 + Options.GetHashCode();
                    hash = hash * 31 + (Formats != null ? Formats.Length : 0);
                    return hash;
                }
            }
        }

        /// <summary>
        /// A live view over the native colour attachments that holds only the owning target, so it
        /// reflects whatever native state exists when it is read.
        /// </summary>
        private struct ColorTextureCollection : IReadOnlyList<Texture>
        {
            private RenderTarget target;

            public ColorTextureCollection(RenderTarget target)
            {
                this.target = target;
            }

            /// <summary>
            /// Each index read asks the native side for the colour attachment at that index.
            /// </summary>
            public Texture this[int index] => Texture.FromNative(RenderTarget_GetTexture_private(target.self, (int)AttachmentType.Color, index));

            public int Count => RenderTarget_GetColorAttachmentCount_private(target.self);

            public IEnumerator<Texture> GetEnumerator()
            {
                // Count is a native call, so it is read again on every step of the loop.
                for (int i = 0; i < Count; i++)
                {
                    yield return this[i];
                }
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>
        /// Maps each native pointer to its wrapper; entries are added in InitSelf and removed
        /// during disposal.
        /// </summary>
        private static ConcurrentDictionary<IntPtr, RenderTarget> nativeTargets = new ConcurrentDictionary<IntPtr, RenderTarget>();
        public static bool StencilEnabled = false;
        private ResourceHandle resourceHandle;
        private static RenderTarget screenRenderTarget;
        private Texture colorTexture;
        private Texture depthTexture;
        /// <summary>
        /// ORed into the options of every BlitTexture overload; ForceParallel switches it between
        /// None and FlipY.
        /// </summary>
        private BlitTextureOptions forceOptions;
        private bool isScreenTarget;
        /// <summary>
        /// Left at its default value, which is Depth (0), unless assigned elsewhere; OnDispose
        /// disposes the depth texture only in that case.
        /// </summary>
        private AttachmentType depthType;
        private bool hasDepthTexture;
        /// <summary>
        /// The default value marks a target that is not pooled, and ReleasePooledTarget checks for
        /// exactly that.
        /// </summary>
        private RenderTargetInfo pooledInfo;
        /// <summary>
        /// Free targets grouped by their pool key; each list holds targets whose pooledInfo equals
        /// that key, and CleanUnusedPooledTargets throws if one does not.
        /// </summary>
        private static Dictionary<RenderTargetInfo, List<FreeRenderTargetInfo>> freeTargets = new Dictionary< RenderTargetInfo, List<FreeRenderTargetInfo>>();
        /// <summary>
        /// Pooled targets currently handed out.
        /// </summary>
        private static HashSet<RenderTarget> usedTargets = new HashSet<RenderTarget>();
        /// <summary>
        /// Scratch list refilled on each CleanUnusedPooledTargets call.
        /// </summary>
        private static List<RenderTargetInfo> cleanupList = new List<RenderTargetInfo>();
        /// <summary>
        /// Colour texture native handles of targets counted as in use; a handle missing from this
        /// set means its target has already been released.
        /// </summary>
        private static HashSet<long> handles = new HashSet<long>();
        [TemplateIgnore(true)]
        private IntPtr self;
        /// <summary>
        /// Combined delegate run at the start of OnDispose.
        /// </summary>
        private Action disposingHandlers;
        /// <summary>
        /// When false, disposal unregisters the wrapper but leaves the native object undestroyed.
        /// </summary>
        private bool autoDestroy;
        private bool disposed;

        /// <summary>
        /// Wraps the single format into a one-element array, and the name into one too when given,
        /// then defers to the full constructor with no load or store ops.
        /// </summary>
        public RenderTarget(int width, int height, PixelFormat pixelFormat, DepthFormat depthFormat = DepthFormat.None, RenderTargetOptions options = RenderTargetOptions.None, string colorTextureName = null)
            : this(width, height, new[] { pixelFormat }, null, null, depthFormat, options, colorTextureName != null ? new[] { colorTextureName } : null)
        {
        }

        public RenderTarget(int width, int height, PixelFormat[] pixelFormats, DepthFormat depthFormat = DepthFormat.None, RenderTargetOptions options = RenderTargetOptions.None, string[] colorTextureNames = null)
            : this(width, height, pixelFormats, null, null, depthFormat, options, colorTextureNames)
        {
        }

        /// <summary>
        /// Needs the native object before the attachment call can receive self, so
        /// MyConstructNative runs first.
        /// </summary>
        public RenderTarget(int width, int height, PixelFormat[] pixelFormats, RenderTargetLoadOp[] loadOps = null, RenderTargetStoreOp[] storeOps = null, DepthFormat depthFormat = DepthFormat.None, RenderTargetOptions options = RenderTargetOptions.None, string[] colorTextureNames = null)
        {
            MyConstructNative();
            // A null format array sends a count of 0.
            int formatCount = pixelFormats != null ? pixelFormats.Length : 0;
            GCHandle[] nameHandles = null;
            IntPtr[] namePointers = null;
            // Each non-null name is converted by GLTools.ToNative and pinned so its address stays
            // fixed during the native call. Null names leave a zero pointer in their slot.
            if (colorTextureNames != null)
            {
                nameHandles = new GCHandle[colorTextureNames.Length];
                namePointers = new IntPtr[colorTextureNames.Length];
                for (int i = 0; i < colorTextureNames.Length; i++)
                {
                    if (colorTextureNames[i] != null)
                    {
                        nameHandles[i] = GCHandle.Alloc(GLTools.ToNative(colorTextureNames[i]), GCHandleType.Pinned);
                        namePointers[i] = nameHandles[i].AddrOfPinnedObject();
                    }
                }
            }
            // The finally block releases the pins even if the native call throws.
            try
            {
                // fixed on a null array yields a null pointer, so the absent load ops, store ops
                // or names arrive as zero addresses.
                fixed (PixelFormat* formats = pixelFormats)
                fixed (RenderTargetLoadOp* loads = loadOps)
                fixed (RenderTargetStoreOp* stores = storeOps)
                fixed (IntPtr* names = namePointers)
                {
                    // The four option flags are unpacked into separate bools; for example,
                    // DepthTexture | Mipmaps sends true, true, false, false.
                    RenderTarget_Init_private(self, width, height, new IntPtr(formats), new IntPtr(loads), new IntPtr(stores), formatCount, (int)depthFormat, new IntPtr(names),
                        (options & RenderTargetOptions.DepthTexture) != 0,
                        (options & RenderTargetOptions.Mipmaps) != 0,
                        (options & RenderTargetOptions.CanRead) != 0,
                        (options & RenderTargetOptions.CubeMap) != 0);
                }
            }
            finally
            {
                if (nameHandles != null)
                {
                    foreach (GCHandle nameHandle in nameHandles)
                    {
                        // Slots for null names hold default GCHandles that were never allocated,
                        // so they are skipped.
                        if (nameHandle.IsAllocated)
                        {
                            nameHandle.Free();
                        }
                    }
                }
            }
        }

        public RenderTarget(RenderTarget target, TextureCubeFace face = TextureCubeFace.PositiveX, int mipmapLevel = 0, bool shareDepthStencil = true)
        {
            MyConstructNative();
            // Builds this target over one face and mip level of the given target; a null target
            // sends a zero pointer.
            Init_private(target?.self ?? IntPtr.Zero, (int)face, mipmapLevel, shareDepthStencil);
        }

        public RenderTarget(RenderTarget target, TextureCubeFace[] faces, int mipmapLevel)
        {
            MyConstructNative();
            // Pins the faces array only for the call; a null array sends a null pointer and a
            // count of 0.
            fixed (TextureCubeFace* facesPtr = faces)
            {
                Init_private(target?.self ?? IntPtr.Zero, new IntPtr(facesPtr), faces != null ? faces.Length : 0, mipmapLevel);
            }
        }

        public RenderTarget(RenderTarget target, AntialiasingSetting setting)
        {
            MyConstructNative();
            // Builds this target from the given target with an antialiasing setting cast to int.
            Init_private(target?.self ?? IntPtr.Zero, (int)setting);
        }

        public void ShareDepthFrom(RenderTarget other)
        {
            // A null other sends a zero pointer to the native call.
            ShareDepthFromTarget_private(other?.self ?? IntPtr.Zero);
        }

        /// <summary>
        /// The target the worlds render into by default: the screen target, made for display 0
        /// when first asked for if the engine has not assigned one.
        /// </summary>
        public static RenderTarget Main
        {
            get { return screenRenderTarget ?? (screenRenderTarget = new RenderTarget()); }
        }

        /// <summary>
        /// A wrapper with no native target yet; InitSelf gives it the one the native side hands over.
        /// </summary>
        internal static RenderTarget New()
        {
            // Skips native construction entirely; self stays zero until a caller passes the native
            // pointer to InitSelf.
            return new RenderTarget(false);
        }

        private RenderTarget(bool constructNative)
        {
        }

        public static RenderTarget ScreenRenderTarget
        {
            get
            {
                return screenRenderTarget;
            }
            internal set
            {
                screenRenderTarget = value;
            }
        }

        /// <summary>
        /// The only constructor that marks a screen target; it calls the virtual ConstructNative so
        /// a subclass can change how the native object is made.
        /// </summary>
        internal RenderTarget(int displayId = 0)
        {
            isScreenTarget = true;
            ConstructNative(displayId);
        }

        public Texture ColorTexture => colorTexture;
        /// <summary>
        /// Returns a fresh view on each read; its contents come from native calls made when it is
        /// indexed or enumerated.
        /// </summary>
        public IReadOnlyList<Texture> ColorTextures => new ColorTextureCollection(this);
        public Texture DepthTexture => depthTexture;


        public AxisBox2 Viewport
        {
            set
            {
                // Set-only; the box is passed to native code by address.
                SetViewport_private(value);
            }
        }

        public void SetFullViewport()
        {
            // Covers from the origin to (Width, Height); for a 1920x1080 target the corners are
            // (0,0) and (1920,1080). Each size read is its own native call.
            SetViewport_private(new AxisBox2(Vector2.Zero, new Vector2(Width, Height)));
        }

        public AxisBox2 Scissor
        {
            set
            {
                SetScissor_private(value);
            }
        }

        public void SaveToFile(string fileName, PixelFormat pixelFormat = PixelFormat.RGBA8)
        {
            SaveToFile_private(fileName, (int)pixelFormat);
        }


        internal bool ForceParallel
        {
            set
            {
                // true makes every later blit from this target add FlipY; false removes it.
                forceOptions = value ? BlitTextureOptions.FlipY : BlitTextureOptions.None;
            }
        }

        public void BlitTexture(Texture texture0, Material material, BlitTextureOptions options = BlitTextureOptions.None)
        {
            // Sends -1 for all eight source and destination coordinates instead of a rectangle.
            // Null texture or material become zero pointers, since casting null to the interface
            // yields null.
            BlitTexture_private(texture0 != null ? ((INativeReference)texture0).Self : IntPtr.Zero, -1, -1, -1, -1, -1, -1, -1, -1, ((INativeReference)material)?.Self ?? IntPtr.Zero, options | forceOptions);
        }

        public void BlitTexture(Texture texture0, Texture texture1, Material material, BlitTextureOptions options = BlitTextureOptions.None)
        {
            // The extra textures are assigned onto the material before the blit and stay on it
            // afterwards.
            BindTextures(material, texture1, null);
            BlitTexture_private(texture0 != null ? ((INativeReference)texture0).Self : IntPtr.Zero, ((INativeReference)material)?.Self ?? IntPtr.Zero, options | forceOptions);
        }

        public void BlitTexture(Texture texture0, Texture texture1, Texture texture2, Material material, BlitTextureOptions options = BlitTextureOptions.None)
        {
            BindTextures(material, texture1, texture2);
            BlitTexture_private(texture0 != null ? ((INativeReference)texture0).Self : IntPtr.Zero, ((INativeReference)material)?.Self ?? IntPtr.Zero, options | forceOptions);
        }

        public void BlitTexture(Texture texture0, RectInt sourceRect, RectInt destRect, Material material, BlitTextureOptions options = BlitTextureOptions.None)
        {
            BlitTexture_private(texture0 != null ? ((INativeReference)texture0).Self : IntPtr.Zero, sourceRect.x, sourceRect.y, sourceRect.width, sourceRect.height, destRect.x, destRect.y, destRect.width, destRect.height, ((INativeReference)material)?.Self ?? IntPtr.Zero, options | forceOptions);
        }

        public void BlitTexture(Texture texture0, Texture texture1, RectInt sourceRect, RectInt destRect, Material material, BlitTextureOptions options = BlitTextureOptions.None)
        {
            BindTextures(material, texture1, null);
            BlitTexture_private(texture0 != null ? ((INativeReference)texture0).Self : IntPtr.Zero, sourceRect.x, sourceRect.y, sourceRect.width, sourceRect.height, destRect.x, destRect.y, destRect.width, destRect.height, ((INativeReference)material)?.Self ?? IntPtr.Zero, options | forceOptions);
        }

        public void BlitTexture(Texture texture0, Texture texture1, Texture texture2, RectInt sourceRect, RectInt destRect, Material material, BlitTextureOptions options = BlitTextureOptions.None)
        {
            BindTextures(material, texture1, texture2);
            BlitTexture_private(texture0 != null ? ((INativeReference)texture0).Self : IntPtr.Zero, sourceRect.x, sourceRect.y, sourceRect.width, sourceRect.height, destRect.x, destRect.y, destRect.width, destRect.height, ((INativeReference)material)?.Self ?? IntPtr.Zero, options | forceOptions);
        }

        /// <summary>
        /// texture1 goes to DiffuseTexture, and texture2 to BumpTexture, but only when texture1 is
        /// present. When texture1 is null, texture2 takes the DiffuseTexture slot instead, so
        /// (null, t2) and (t2, null) bind the same way.
        /// </summary>
        private static void BindTextures(Material material, Texture texture1, Texture texture2)
        {
            if (texture1 != null)
            {
                material.DiffuseTexture = texture1;
                if (texture2 != null)
                {
                    material.BumpTexture = texture2;
                }
            }
            else if (texture2 != null)
            {
                material.DiffuseTexture = texture2;
            }
        }

        public void BlitTexture(Material material, BlitTextureOptions options = BlitTextureOptions.None)
        {
            BlitTexture_private(((INativeReference)material)?.Self ?? IntPtr.Zero, options | forceOptions);
        }

        public void Clear(ClearBufferBit clearBuffers = ClearBufferBit.All)
        {
            // Blits the shared clear material with SkipSetRenderTarget and SkipDrawings added,
            // plus this target's forceOptions.
            BlitTextureOptions options = BlitTextureOptions.SkipSetRenderTarget | BlitTextureOptions.SkipDrawings;
            BlitTexture(Material.ClearMaterial, options);
        }

        public void Clear(Color clearColor, ClearBufferBit clearBuffers = ClearBufferBit.All)
        {
            BlitTextureOptions options = BlitTextureOptions.SkipSetRenderTarget | BlitTextureOptions.SkipDrawings;
            // The clear material is shared, so its colour is saved, replaced for this one blit and
            // then put back, leaving later clears with the previous colour.
            var color = Material.ClearMaterial.Color;
            Material.ClearMaterial.Color = clearColor;
            BlitTexture(Material.ClearMaterial, options);
            Material.ClearMaterial.Color = color;
        }

        public void Clear(Func<GraphicsSystem.RenderPassState, GraphicsSystem.RenderPassState> renderPassStateTweaker, ClearBufferBit clearBuffers = ClearBufferBit.All)
        {
            BlitTextureOptions options = BlitTextureOptions.SkipSetRenderTarget | BlitTextureOptions.SkipDrawings;
            // The tweak is queued on the graphics system before the clear blit is issued.
            GraphicsSystem.Instance.EnqueueTweak(renderPassStateTweaker);
            BlitTexture(Material.ClearMaterial, options);
        }

        public bool HasDepthTexture => hasDepthTexture;
        /// <summary>
        /// Both sizes are read from native code on every access and are not cached.
        /// </summary>
        public int Width => RenderTarget_GetWidth_private(self);
        public int Height => RenderTarget_GetHeight_private(self);
        public bool IsScreenTarget => isScreenTarget;

        public static void ReleasePooledTarget(RenderTarget target)
        {
            // Only pooled targets are handled; a target with the default key passes through
            // untouched.
            if (!target.pooledInfo.Equals(default(RenderTargetInfo)))
            {
                // The first native handle of the colour texture identifies the target in the
                // handles set.
                long item = target.colorTexture.NativeHandle.ElementAt(0);
                // A handle no longer in the set, or an invalid texture, means the target was
                // already given back; it logs and returns without changing the pool.
                if (!handles.Contains(item) || !target.colorTexture.IsValid())
                {
                    Log.Error("Tried to release a target that was already released");
                    return;
                }
                // Moves the target from the used set to the free list for its key and stops
                // counting its handle as in use.
                usedTargets.Remove(target);
                freeTargets[target.pooledInfo].Add(new FreeRenderTargetInfo
                {
                    Target = target
                });
                handles.Remove(item);
            }
        }

        public static void ClearPooledTargets()
        {
            // Returns every handed-out target to its free list at once, dropping each one's
            // handle, then empties the used set.
            foreach (RenderTarget usedTarget in usedTargets)
            {
                freeTargets[usedTarget.pooledInfo].Add(new FreeRenderTargetInfo
                {
                    Target = usedTarget
                });
                handles.Remove(usedTarget.colorTexture.NativeHandle.ElementAt(0));
            }
            usedTargets.Clear();
        }

        public static void CleanUnusedPooledTargets(long handle)
        {
            // A handle of 0 resets the whole pool: used targets first go back to the free lists,
            // and then all free lists and handles are dropped.
            if (handle == 0L)
            {
                ClearPooledTargets();
                freeTargets.Clear();
                handles.Clear();
                return;
            }
            // Only the lists inside the dictionary change during this loop, never the dictionary
            // itself, so enumerating it stays valid.
            foreach (KeyValuePair<RenderTargetInfo, List<FreeRenderTargetInfo>> freeTarget in freeTargets)
            {
                RenderTargetInfo key = freeTarget.Key;
                List<FreeRenderTargetInfo> value = freeTarget.Value;
                List<FreeRenderTargetInfo> list = new List<FreeRenderTargetInfo>();
                foreach (FreeRenderTargetInfo item2 in value)
                {
                    FreeRenderTargetInfo current = item2;
                    // Every free entry must sit under its own key; a mismatch throws.
                    if (!current.Target.pooledInfo.Equals(key))
                    {
                        throw new Exception("Wrong key");
                    }
                    // Entries whose colour texture does not carry the handle are kept. Those that
                    // carry it are left out of the rebuilt list, so they leave the pool.
                    if (!current.Target.colorTexture.NativeHandle.Contains(handle))
                    {
                        list.Add(current);
                    }
                    else
                    {
                        // An entry being dropped should still have its handle tracked and a valid
                        // texture; otherwise only an error is logged and removal goes on.
                        if (!handles.Contains(handle) || !current.Target.colorTexture.IsValid())
                        {
                            Log.Error("Error");
                        }
                        handles.Remove(handle);
                    }
                }
                value.Clear();
                value.AddRange(list);
            }
            if (usedTargets.Count > 0)
            {
                // The keys are collected first because usedTargets cannot change while a foreach
                // runs over it.
                cleanupList.Clear();
                foreach (RenderTarget usedTarget in usedTargets)
                {
                    if (usedTarget.colorTexture.NativeHandle.Contains(handle))
                    {
                        cleanupList.Add(usedTarget.pooledInfo);
                    }
                }
                foreach (RenderTargetInfo cleanup in cleanupList)
                {
                    // Finds the used target again by key and handle. With two matches under one
                    // key, the first pass moves one and the second finds the other. Used targets
                    // carrying the handle go back to the free lists rather than being dropped.
                    RenderTarget cleanupTarget = usedTargets.First((RenderTarget rt) => rt.pooledInfo.Equals(cleanup) && rt.colorTexture.NativeHandle.Contains(handle));
                    freeTargets[cleanup].Add(new FreeRenderTargetInfo
                    {
                        Target = cleanupTarget
                    });
                    usedTargets.Remove(cleanupTarget);
                }
            }
            // The handle is forgotten in every case, even when nothing matched it.
            handles.Remove(handle);
        }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self => self;
        protected event Action Disposing
        {
            add
            {
                disposingHandlers = (Action)Delegate.Combine(disposingHandlers, value);
            }
            remove
            {
                disposingHandlers = (Action)Delegate.Remove(disposingHandlers, value);
            }
        }

        /// <summary>
        /// TryAdd leaves an existing entry in place, so a pointer already registered keeps its
        /// first wrapper.
        /// </summary>
        protected internal void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
            nativeTargets.TryAdd(_self, this);
        }

        /// <summary>
        /// The non-disposing path; like Dispose, it does nothing once disposed is set.
        /// </summary>
        private void CloseHandle()
        {
            if (!disposed)
            {
                OnDispose(disposing: false);
            }
        }

        /// <summary>
        /// The disposed flag makes repeated calls through Dispose or Destroy do nothing after the
        /// first.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (!disposed)
            {
                OnDispose(disposing: true);
                GC.SuppressFinalize(this);
            }
        }

        public void Destroy() { this.Dispose(); }

        public bool IsDisposed { get { return disposed; } }

        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// The order matters: handlers and Dispose2 run while self is still valid, and the native
        /// object is destroyed only after the wrapper leaves the map and the pool.
        /// </summary>
        private void OnDispose(bool disposing)
        {
            if (this.disposingHandlers != null)
            {
                this.disposingHandlers();
            }
            // Has no effect on targets that are not pooled. A pooled target already sitting in a
            // free list hits the logged "already released" path, and the RemoveAll below then
            // drops it from that list.
            ReleasePooledTarget(this);
            // Removes every free-list entry for this target so the pool cannot hand out a disposed
            // target.
            if (freeTargets.TryGetValue(pooledInfo, out var freeList))
            {
                freeList.RemoveAll((FreeRenderTargetInfo f) => f.Target == this);
            }
            colorTexture?.Dispose();
            // The depth texture is disposed only when depthType is Depth; otherwise the reference
            // is just cleared.
            if (depthType == AttachmentType.Depth)
            {
                depthTexture?.Dispose();
            }
            depthTexture = null;
            Dispose2(disposing);
            // Unregisters before destruction, so the pointer is gone from the map before the
            // native object is freed.
            nativeTargets.TryRemove(self, out var value);
            if (autoDestroy)
            {
                RenderTarget_Destruct(self);
            }
            self = IntPtr.Zero;
            colorTexture = null;
            disposed = true;
            if (resourceHandle != null)
            {
                resourceHandle.Dispose();
                resourceHandle = null;
            }
        }

        /// <summary>
        /// Subclass hook, called after the textures are disposed and before the native object is
        /// destroyed.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
        }

        /// <summary>
        /// Used by the screen-target constructor; overriding it changes how the native object is
        /// created for that path.
        /// </summary>
        protected virtual void ConstructNative(int displayId)
        {
            var __self = RenderTarget_Construct(displayId);
            InitSelf(__self);
        }

        protected void Init_private(IntPtr target, int face, int mipmapLevel, [MarshalAsAttribute(UnmanagedType.I1)] bool shareDepthStencil)
        {
            RenderTarget_Init_private0(self, target, face, mipmapLevel, shareDepthStencil);
        }

        protected void Init_private(IntPtr target, IntPtr faces, int faceCount, int mipmapLevel)
        {
            RenderTarget_Init_private1(self, target, faces, faceCount, mipmapLevel);
        }

        protected void Init_private(IntPtr target, int antialiasingSetting)
        {
            RenderTarget_Init_private2(self, target, antialiasingSetting);
        }

        protected void SetDebugName_private(string value)
        {
            // Pins the converted bytes of the name only for the duration of the call.
            fixed (byte* value2 = &GLTools.ToNative(value)[0])
            {
                RenderTarget_SetDebugName_private(self, new IntPtr(value2));
            }
        }

        protected void SetViewport_private(AxisBox2 rect)
        {
            // The parameter is a local copy, so its address is valid only during this call.
            RenderTarget_SetViewport_private(self, new IntPtr(&rect));
        }

        protected void SetScissor_private(AxisBox2 rect)
        {
            RenderTarget_SetScissor_private(self, new IntPtr(&rect));
        }

        protected void ShareDepthFromTarget_private(IntPtr other)
        {
            RenderTarget_ShareDepthFromTarget_private(self, other);
        }

        protected void SaveToFile_private(string fileName, int pixelFormat)
        {
            fixed (byte* value = &GLTools.ToNative(fileName)[0])
            {
                RenderTarget_SaveToFile_private(self, new IntPtr(value), pixelFormat);
            }
        }

        protected void BlitTexture_private(IntPtr texture0, int sx, int sy, int sw, int sh, int dx, int dy, int dw, int dh, IntPtr material, BlitTextureOptions options)
        {
            RenderTarget_BlitTexture_private(self, texture0, sx, sy, sw, sh, dx, dy, dw, dh, material, options);
        }

        protected void BlitTexture_private(IntPtr texture0, IntPtr material, BlitTextureOptions options)
        {
            RenderTarget_BlitTexture_private0(self, texture0, material, options);
        }

        protected void BlitTexture_private(IntPtr material, BlitTextureOptions options)
        {
            RenderTarget_BlitTexture_private1(self, material, options);
        }

        /// <summary>
        /// Queried from native code on every read.
        /// </summary>
        public static int MaxColorAttachments => RenderTarget_GetMaxColorAttachments();

        /// <summary>
        /// The target as post-processes copy with it: a blit source into another target, or a copy destination.
        /// </summary>
        public State GetState() => new State(this);

        /// <summary>
        /// Holds only a reference to the target, so copies of a State act on the same target.
        /// </summary>
        public readonly struct State
        {
            private readonly RenderTarget target;

            public State(RenderTarget target)
            {
                this.target = target;
            }

            /// <summary>
            /// Draws this target's colour attachment at colorIndex into destination, its corner at (x, y),
            /// through the material; flipY turns it upside down.
            /// </summary>
            public void BlitWithMaterial(RenderTarget destination, int x, int y, Material material, int colorIndex, bool flipY)
            {
                // Source and destination have the same size, so nothing is scaled. A 512x256
                // target drawn at x=10, y=20 fills (10, 20, 512, 256) in the destination, and
                // ColorTextures asks native code for the attachment at colorIndex.
                var source = new RectInt(0, 0, target.Width, target.Height);
                destination.BlitTexture(target.ColorTextures[colorIndex], source, new RectInt(x, y, source.width, source.height), material, flipY ? BlitTextureOptions.FlipY : BlitTextureOptions.None);
            }

            /// <summary>
            /// Copies the other target's colour into this one, whole, with no material.
            /// </summary>
            public void BlockCopyFrom(State other)
            {
                // Goes through the one-texture overload with a null material. That overload passes
                // -1 coordinates, and the blit adds this target's forceOptions.
                target.BlitTexture(other.target.ColorTexture, null);
            }
        }
    }
}
