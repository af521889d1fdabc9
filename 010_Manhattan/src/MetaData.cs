/*
 * Owns one native metadata object through a pointer and lets callers add assets to it by passing
 * each asset's native pointer. Dispose raises the Disposing event, destructs the native object at
 * most once, and zeroes the pointer. A zero pointer, given at construction or found at disposal,
 * is logged rather than thrown.
 */
using System.Runtime.CompilerServices;

namespace Manhattan {
    using System;
    using System.Runtime.InteropServices;

    public class MetaData : IDisposable, INativeReference {
        /// <summary>
        /// Native metadata pointer. It is zero after disposal.
        /// </summary>
        [DoNotSerialize] private nint self;
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void MetaDataAdapter_Destruct(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint MetaDataAdapter_Invalid();
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint MetaDataAdapter_FromSettings(nint i_settings);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint MetaDataAdapter_FromFile(string i_filePath);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint MetaDataAdapter_FromJsonString(string i_jsonString);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MetaDataAdapter_IsValid(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint MetaDataAdapter_GetGameVersion(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint MetaDataAdapter_GetProfileName(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern uint MetaDataAdapter_GetBundleVersion(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint MetaDataAdapter_GetBundleVersionRevision(nint self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void MetaDataAdapter_GetAssets(nint self, ref nint arrayItems, ref int size);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void MetaDataAdapter_GetAssets_DeleteMemory(nint arrayItems);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void MetaDataAdapter_AddAsset(nint self, nint i_asset);
        

        /// <summary>
        /// Passes the asset's native pointer, not the managed object, to native code. A null
        /// i_asset throws NullReferenceException when Self is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddAsset(AssetInfo i_asset) {
            MetaDataAdapter_AddAsset(this.self, ((INativeReference)i_asset).Self);
        }
        
        [DoNotSerialize]
        nint INativeReference.Self {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.self; }
        }

        [method: MethodImpl(MethodImplOptions.NoInlining)]
        protected event Action Disposing;

        /// <summary>
        /// Adopts the given pointer, which this instance will destruct on Dispose. A zero pointer
        /// is logged, not rejected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MetaData(nint _self) {
            this.self = _self;

            if (this.self == IntPtr.Zero)
            {
                ManhattanLog.LogPossibleProblem("inside MetaData() " +
                    "constructor, _self is nint.Zero.");
            }
            
            this.CloseHandle();
        }

        /// <summary>
        /// Replaces the pointer without destructing the old one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitSelf(nint _self) {
            this.self = _self;

            if (this.self == IntPtr.Zero)
            {
                ManhattanLog.LogPossibleProblem("inside " + 
                    "MetaData::InitSelf(), _self is nint.Zero.");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle() {
        }
        

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose() {
            this.Dispose();
        }

        /// <summary>
        /// Set after Dispose2 completes, so a second Dispose does nothing, while a throw inside
        /// Dispose2 leaves disposal retryable.
        /// </summary>
        private bool disposed;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() {
            if (this.disposed != true) {
                this.Dispose2(true);
                this.disposed = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing) {
            if (disposing) {
                // Subscribers run while the native object still exists, and they also run when
                // self is already zero.
                Action disposing_ = this.Disposing;
                if (disposing_ != null) {
                    disposing_();
                }
                // Here the zero check comes before Destruct, so the native destructor is never
                // called with a zero pointer.
                if (this.self == IntPtr.Zero) {
                    ManhattanLog.LogPossibleProblem("inside " + 
                        "MetaData::Dispose2(bool disposing), self is " +
                        "nint.Zero");
                    this.CloseHandle();
                    return;
                }

                MetaData.MetaDataAdapter_Destruct(this.self);
                // Zeroed so the Self getter returns zero after disposal instead of a destructed
                // pointer.
                this.self = IntPtr.Zero;
            }
            this.CloseHandle();
        }
    }
}
