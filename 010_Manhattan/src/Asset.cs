/*
 * Wraps one native asset object in a managed class. Every property and method passes the stored
 * handle to a native "AssetAdapter_" entry point and converts the result: a negative index becomes
 * null, string pointers become managed strings, and a filled StringBuilder becomes a path. The
 * handle comes either from the public constructor, which asks native code to build a new object,
 * or from the internal constructor and InitSelf, which adopt a pointer made elsewhere. An explicit
 * Dispose first runs the subscribed Disposing handlers, then destructs the native object and
 * zeroes the handle. A flag turns later disposals into no-ops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Manhattan
{
    public partial class Asset : global::System.IDisposable, global::System.IEquatable<Asset>, INativeReference
    {
        #region Private methods
        /// <summary>
        /// "__Internal" makes these imports resolve against symbols linked into the running
        /// executable, not a separately loaded library. All of them use Cdecl, and those that act
        /// on an object take its handle as the first argument.
        /// </summary>
        [DllImport("__Internal", EntryPoint="AssetAdapter_Destruct", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AssetAdapter_Destruct(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetAdapter_Invalid", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern global::System.IntPtr AssetAdapter_Invalid();
        [DllImport("__Internal", EntryPoint="AssetAdapter_Construct_", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern global::System.IntPtr AssetAdapter_Construct_();
        /// <summary>
        /// Native booleans here and below are marshalled as one byte (U1), so the native side must
        /// return a single-byte bool, not a 4-byte int.
        /// </summary>
        [DllImport("__Internal", EntryPoint="AssetAdapter_GetIsValid", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern System.Boolean AssetAdapter_GetIsValid(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetAdapter_GetName", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern global::System.IntPtr AssetAdapter_GetName(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetAdapter_GetFileName", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern global::System.IntPtr AssetAdapter_GetFileName(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetAdapter_GetSizeInBytes", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern ulong AssetAdapter_GetSizeInBytes(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetAdapter_GetChunkSizeInBytes", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern ulong AssetAdapter_GetChunkSizeInBytes(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetAdapter_GetIsActive", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern System.Boolean AssetAdapter_GetIsActive(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetAdapter_GetIsMandatory", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern System.Boolean AssetAdapter_GetIsMandatory(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetAdapter_GetIsCompressed", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern System.Boolean AssetAdapter_GetIsCompressed(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetAdapter_GetIsRequired", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern System.Boolean AssetAdapter_GetIsRequired(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetAdapter_SetIsRequired", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AssetAdapter_SetIsRequired(global::System.IntPtr self, [MarshalAs(UnmanagedType.U1)] System.Boolean i_value);
        [DllImport("__Internal", EntryPoint="AssetAdapter_SetPreservationPriority", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AssetAdapter_SetPreservationPriority(global::System.IntPtr self, float i_value);
        [DllImport("__Internal", EntryPoint="AssetAdapter_SetDownloadPriority", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AssetAdapter_SetDownloadPriority(global::System.IntPtr self, float i_value);
        /// <summary>
        /// Native code writes the path into the caller's buffer, given the buffer's capacity, and
        /// returns the number of characters written. InstalledFilePath uses that count as the new
        /// buffer length.
        /// </summary>
        [DllImport("__Internal", EntryPoint="AssetAdapter_GetInstalledFilePath", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern int AssetAdapter_GetInstalledFilePath(global::System.IntPtr self, [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder o_stringBuilder, ulong i_stringBuilderCapacity);
        [DllImport("__Internal", EntryPoint="AssetAdapter_GetIsInstalled", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern System.Boolean AssetAdapter_GetIsInstalled(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetAdapter_ComputeRequiredDiskSpace", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern ulong AssetAdapter_ComputeRequiredDiskSpace(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetAdapter_IsEqual", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern System.Boolean AssetAdapter_IsEqual(global::System.IntPtr self, global::System.IntPtr i_otherAsset);
        /// <summary>
        /// Returns a signed value, and Index treats any negative result as no index.
        /// </summary>
        [DllImport("__Internal", EntryPoint="AssetAdapter_GetIndex", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern long AssetAdapter_GetIndex(global::System.IntPtr self);
        #endregion
        #region Private variables
        /// <summary>
        /// Handle to the native object, passed unchanged to every native call. It is zero once
        /// CloseHandle has destructed the object.
        /// </summary>
        [DoNotSerialize]
        global::System.IntPtr self;
        /// <summary>
        /// Backing delegate for the Disposing event, invoked during explicit disposal.
        /// </summary>
        private global::System.Action disposingHandlers;
        /// <summary>
        /// Set by Dispose2 so that repeat Dispose calls do nothing.
        /// </summary>
        bool disposed;
        #endregion
        #region Public properties
        /// <summary>
        /// Native code reports a long. A negative value maps to null and anything else is cast to
        /// int, e.g. -1 gives null and 4 gives 4.
        /// </summary>
        public int? Index {[MethodImpl(MethodImplOptions.NoInlining)] get { long s = AssetAdapter_GetIndex(this.self); return s >= 0 ? (int?)s : null; } }
        public bool IsValid {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetAdapter_GetIsValid(this.self); } }
        /// <summary>
        /// The native pointer goes to NativeToManaged.ManagedStringFromOptionalTerminatedUTF8 with
        /// UTF-8 and the NativeMemory.CanFreeString setting. FileName below converts its pointer
        /// the same way.
        /// </summary>
        public string Name {[MethodImpl(MethodImplOptions.NoInlining)] get { global::System.IntPtr ptr = AssetAdapter_GetName(this.self); return NativeToManaged.ManagedStringFromOptionalTerminatedUTF8(ptr, global::System.Text.Encoding.UTF8, NativeMemory.CanFreeString); } }
        public string FileName {[MethodImpl(MethodImplOptions.NoInlining)] get { global::System.IntPtr ptr = AssetAdapter_GetFileName(this.self); return NativeToManaged.ManagedStringFromOptionalTerminatedUTF8(ptr, global::System.Text.Encoding.UTF8, NativeMemory.CanFreeString); } }
        public ulong SizeInBytes {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetAdapter_GetSizeInBytes(this.self); } }
        public ulong ChunkSizeInBytes {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetAdapter_GetChunkSizeInBytes(this.self); } }
        public bool IsActive {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetAdapter_GetIsActive(this.self); } }
        public bool IsMandatory {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetAdapter_GetIsMandatory(this.self); } }
        public bool IsCompressed {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetAdapter_GetIsCompressed(this.self); } }
        /// <summary>
        /// Write-only: this property exposes no getter, and the value only goes to native code.
        /// </summary>
        public bool IsRequired {[MethodImpl(MethodImplOptions.NoInlining)] set { AssetAdapter_SetIsRequired(this.self, value); } }
        public string InstalledFilePath
        {[MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // The new buffer is also stored in NativeMemory.lastCachedBuffer, and the final
                // string is read back from that field rather than from the local.
                global::System.Text.StringBuilder buffer = NativeMemory.lastCachedBuffer = new System.Text.StringBuilder();
                // Each pass makes sure the buffer holds at least NativeMemory.bufferCapacity
                // characters, lets native code fill it, and sets Length to the returned count. The
                // loop repeats only when that count plus one equals the capacity, i.e. the text
                // filled every slot except the terminator's. For example, with capacity 256 a
                // count of 100 ends the loop, while 255 runs it again.
                do
                {
                    buffer.EnsureCapacity(NativeMemory.bufferCapacity);
                    buffer.Length = Asset.AssetAdapter_GetInstalledFilePath(self, buffer, (ulong)buffer.Capacity);
                }
                while (buffer.Length + 1 == buffer.Capacity);
                // An empty result is reported as null rather than as an empty string.
                if(buffer.Length == 0) {
                    return null;
                } else {
                    return NativeMemory.lastCachedBuffer.ToString();
                }
            }
        }
        public bool IsInstalled {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetAdapter_GetIsInstalled(this.self); } }
        /// <summary>
        /// Alias: each read reruns the native query and the buffer loop above.
        /// </summary>
        public string AbsolutePath => InstalledFilePath;
        /// <summary>
        /// Where the given part of this asset lands when downloaded: its file in the cache folder.
        /// </summary>
        public string GetUriInDownloadDirectory(Bundle.Part i_part) => global::System.IO.Path.Combine(AssetManager.CacheFolder, FileName ?? Name ?? "");
        /// <summary>
        /// Explicit interface member, so the raw handle is reachable only through an
        /// INativeReference reference.
        /// </summary>
        [DoNotSerialize]
        global::System.IntPtr INativeReference.Self {[MethodImpl(MethodImplOptions.NoInlining)] get { return this.self; } }
        /// <summary>
        /// Protected, so only subclasses can subscribe. Handlers are combined into
        /// disposingHandlers and run before the native object is destructed.
        /// </summary>
        protected event global::System.Action Disposing {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { this.disposingHandlers = (global::System.Action)global::System.Delegate.Combine(this.disposingHandlers, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { this.disposingHandlers = (global::System.Action)global::System.Delegate.Remove(this.disposingHandlers, value); }
        }
        #endregion
        #region Constructor & destructor
        /// <summary>
        /// Adopts a native pointer created elsewhere, without calling the construct entry point or
        /// the Constructor hook. Dispose will still destruct it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Asset(global::System.IntPtr _self) {
            this.self = _self;
        }
        /// <summary>
        /// Replaces the handle in place and does not destruct the previous one, so the caller must
        /// manage that object's lifetime.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
internal void InitSelf(global::System.IntPtr _self) {
            this.self = _self;
        }
          /// <summary>
          /// Destructs the native object at most once. The handle is zeroed right after, so a later
          /// call sees zero and skips.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseHandle() {
            if(this.self != global::System.IntPtr.Zero)
            {
                AssetAdapter_Destruct(this.self);
                this.self = global::System.IntPtr.Zero;
            }
        }
        /// <summary>
        /// Explicit IDisposable implementation that forwards to the public Dispose.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void global::System.IDisposable.Dispose()
        {
            Dispose();
        }
        /// <summary>
        /// Disposes with disposing true, then suppresses the finalizer because the cleanup has
        /// already run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Order matters here: handlers run while the handle is still live, and only then does
        /// CloseHandle destruct it. With disposing false, as from the finalizer, only the flag is
        /// set and the native object is left untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            if(disposed) return;
            if(disposing)
            {
                this.disposingHandlers?.Invoke();
                this.CloseHandle();
            }
            disposed = true;
        }
        /// <summary>
        /// Both dispose paths (explicit and finalizer) come here and go on to Dispose2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            Dispose2(disposing);
        }
        /// <summary>
        /// Hook for another part of this partial class, run once the native object exists.
        /// </summary>
        partial void Constructor();
        /// <summary>
        /// Virtual so a subclass can build its own native object. The public constructor calls it
        /// before any subclass constructor body has run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ConstructNative() {
            this.self = AssetAdapter_Construct_();
        }
        /// <summary>
        /// The native object is created first, so the Constructor hook already sees a valid handle.
        /// CA2214 is silenced because ConstructNative is virtual and is called from a constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Asset() {
            this.ConstructNative();
#pragma warning disable CA2214
            this.Constructor();
#pragma warning restore CA2214
        }
        /// <summary>
        /// Finalizer path: reaches Dispose2 with disposing false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ~Asset() {
            Dispose(false);
        }
        #endregion
        #region Public functions
        /// <summary>
        /// The float goes to native code unchanged, with no range check here. SetDownloadPriority
        /// below behaves the same.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPreservationPriority(float i_value) {
            AssetAdapter_SetPreservationPriority(this.self, i_value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDownloadPriority(float i_value) {
            AssetAdapter_SetDownloadPriority(this.self, i_value);
        }
        /// <summary>
        /// Two wrappers are equal when native code finds their assets equal; null is never equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(Asset i_other) {
            return i_other != null && AssetAdapter_IsEqual(this.self, i_other.self);
        }
        #endregion
    }
}
