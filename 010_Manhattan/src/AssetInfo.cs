/*
 * Wraps a native asset-information object the same way Asset wraps an asset. Each property passes
 * the stored handle to an "AssetInfoAdapter_" entry point and converts the result: negative
 * indexes become null, and name pointers become managed strings through the UTF-8 helper. The
 * handle is either built by the public constructor or adopted through the internal constructor and
 * InitSelf. Every public property here is get-only. An explicit Dispose runs the Disposing
 * handlers, destructs the native object once and zeroes the handle, and a flag stops repeat
 * disposals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Manhattan
{
    public partial class AssetInfo : global::System.IDisposable, INativeReference
    {
        #region Private methods
        /// <summary>
        /// These imports resolve against the running executable ("__Internal") with Cdecl, and
        /// those that act on an object take its handle first.
        /// </summary>
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_Destruct", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AssetInfoAdapter_Destruct(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_Construct_", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern global::System.IntPtr AssetInfoAdapter_Construct_();
        /// <summary>
        /// Native booleans here and below are marshalled as one byte (U1), matching a single-byte
        /// native bool.
        /// </summary>
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_GetIsValid", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern System.Boolean AssetInfoAdapter_GetIsValid(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_GetFileName", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern global::System.IntPtr AssetInfoAdapter_GetFileName(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_GetAssetName", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern global::System.IntPtr AssetInfoAdapter_GetAssetName(global::System.IntPtr self);
        /// <summary>
        /// The native value is returned directly as CompressionMethod, so both sides must agree on
        /// its underlying integer type and values.
        /// </summary>
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_GetCompression", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern CompressionMethod AssetInfoAdapter_GetCompression(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_GetIsActive", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern System.Boolean AssetInfoAdapter_GetIsActive(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_GetIsMandatory", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern System.Boolean AssetInfoAdapter_GetIsMandatory(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_GetSizeInBytes", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern ulong AssetInfoAdapter_GetSizeInBytes(global::System.IntPtr self);
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_GetChunkSizeInBytes", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern ulong AssetInfoAdapter_GetChunkSizeInBytes(global::System.IntPtr self);
        /// <summary>
        /// Returns its results through the two ref parameters, an array pointer and an item count.
        /// </summary>
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_GetHashes", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AssetInfoAdapter_GetHashes(global::System.IntPtr self, ref global::System.IntPtr arrayItems, ref int size);
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_GetHashes_DeleteMemory", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AssetInfoAdapter_GetHashes_DeleteMemory(global::System.IntPtr arrayItems);
        [DllImport("__Internal", EntryPoint="AssetInfoAdapter_GetIndex", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern long AssetInfoAdapter_GetIndex(global::System.IntPtr self);
        #endregion
        #region Private variables
        /// <summary>
        /// Native handle passed to every native call. It is zero once CloseHandle has destructed
        /// the object.
        /// </summary>
        [DoNotSerialize]
        global::System.IntPtr self;
        /// <summary>
        /// Delegate invoked during explicit disposal, before the handle is closed.
        /// </summary>
        private global::System.Action disposingHandlers;
        /// <summary>
        /// Set by Dispose2 so that repeat disposals return at once.
        /// </summary>
        bool disposed;
        #endregion
        #region Public properties
        /// <summary>
        /// A negative long from native code means no index: -1 gives null and 2 gives 2.
        /// </summary>
        public int? Index {[MethodImpl(MethodImplOptions.NoInlining)] get { long s = AssetInfoAdapter_GetIndex(this.self); return s >= 0 ? (int?)s : null; } }
        public bool IsValid {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetInfoAdapter_GetIsValid(this.self); } }
        /// <summary>
        /// The pointer is converted with UTF-8 by
        /// NativeToManaged.ManagedStringFromOptionalTerminatedUTF8 under the
        /// NativeMemory.CanFreeString setting. AssetName below works the same way.
        /// </summary>
        public string FileName {[MethodImpl(MethodImplOptions.NoInlining)] get { global::System.IntPtr namePtr = AssetInfoAdapter_GetFileName(this.self); return NativeToManaged.ManagedStringFromOptionalTerminatedUTF8(namePtr, global::System.Text.Encoding.UTF8, NativeMemory.CanFreeString); } }
        public string AssetName {[MethodImpl(MethodImplOptions.NoInlining)] get { global::System.IntPtr namePtr = AssetInfoAdapter_GetAssetName(this.self); return NativeToManaged.ManagedStringFromOptionalTerminatedUTF8(namePtr, global::System.Text.Encoding.UTF8, NativeMemory.CanFreeString); } }
        /// <summary>
        /// Passed straight through as native code returns it.
        /// </summary>
        public CompressionMethod Compression {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetInfoAdapter_GetCompression(this.self); } }
        public bool IsActive {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetInfoAdapter_GetIsActive(this.self); } }
        public bool IsMandatory {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetInfoAdapter_GetIsMandatory(this.self); } }
        public ulong SizeInBytes {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetInfoAdapter_GetSizeInBytes(this.self); } }
        public ulong ChunkSizeInBytes {[MethodImpl(MethodImplOptions.NoInlining)] get { return AssetInfoAdapter_GetChunkSizeInBytes(this.self); } }
        /// <summary>
        /// Explicit interface member, exposing the raw handle only through INativeReference.
        /// </summary>
        [DoNotSerialize]
        global::System.IntPtr INativeReference.Self {[MethodImpl(MethodImplOptions.NoInlining)] get { return this.self; } }
        /// <summary>
        /// Protected event: only subclasses can add handlers, and those handlers run before the
        /// native object is destructed.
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
        /// Wraps an existing native pointer. Neither the native constructor nor the Constructor
        /// hook runs, but Dispose will still destruct the object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AssetInfo(global::System.IntPtr _self) {
            this.self = _self;
        }
        /// <summary>
        /// Overwrites the handle without destructing the previous native object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
internal void InitSelf(global::System.IntPtr _self) {
            this.self = _self;
        }
          /// <summary>
          /// Zeroing after destruction stops a second call from destructing the same object again.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseHandle() {
            if(this.self != global::System.IntPtr.Zero)
            {
                AssetInfoAdapter_Destruct(this.self);
                this.self = global::System.IntPtr.Zero;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void global::System.IDisposable.Dispose()
        {
            Dispose();
        }
        /// <summary>
        /// Suppresses finalization once the explicit dispose has run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Handlers see a live handle because they run before CloseHandle. The finalizer path
        /// (disposing false) only sets the flag.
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
        /// Virtual, so an override runs from the base constructor before any subclass constructor
        /// body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual void ConstructNative() {
            this.self = AssetInfoAdapter_Construct_();
        }
        /// <summary>
        /// Builds the native object before the Constructor hook runs. CA2214 is muted because of
        /// the virtual call from a constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssetInfo() {
            this.ConstructNative();
#pragma warning disable CA2214
            this.Constructor();
#pragma warning restore CA2214
        }
        /// <summary>
        /// Reaches Dispose2 with disposing false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ~AssetInfo() {
            Dispose(false);
        }
        #endregion
    }
}
