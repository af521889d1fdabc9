namespace Manhattan
{
    using System;
    using System.Runtime.InteropServices;

    public partial class AssetSetEnumerator : System.Collections.Generic.IEnumerator<Manhattan.Asset>, System.IDisposable, INativeReference, System.Collections.IEnumerator
    {
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetSetEnumerator_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AssetSetEnumerator_Construct_AssetSetAdapter(IntPtr i_assetSet);

        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            get { return self; }
        }

        [DoNotSerialize]
        private IntPtr self;

        public Manhattan.Asset Current
        {
            get
            {
                __getSafeSelf();
                return Asset_get();
            }
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                __getSafeSelf();
                return Asset_get();
            }
        }

        /// <summary>
        /// Zeroing self makes a repeated call do nothing. Disposing the enumerator does not dispose
        /// the AssetSet it was built from.
        /// </summary>
        private void CloseHandle()
        {
            if (IntPtr.Zero != self)
            {
                AssetSetEnumerator_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        void System.IDisposable.Dispose()
        {
            Dispose();
        }

        public void Dispose()
        {
            OnDispose(true);
            System.GC.SuppressFinalize(this);
        }
        protected event Action Disposing;

        private bool disposed;

        private void OnDispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            Dispose2(disposing);
            Disposing?.Invoke();
            CloseHandle();
        }

        protected virtual void Dispose2(bool disposing)
        {
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetSetEnumerator_Reset(IntPtr self);

        /// <summary>
        /// Takes over a native enumerator that Dispose destroys, so one pointer must have only one
        /// wrapper.
        /// </summary>
        internal AssetSetEnumerator(IntPtr _self)
        {
            self = _self;
        }

        internal void InitSelf(IntPtr _self)
        {
            self = _self;
        }

        internal virtual void ConstructNative(Manhattan.AssetSet i_assetSet)
        {
            // i_assetSet must not be null. Its native pointer is read through __getSafeSelf before
            // the enumerator's native object is built.
            self = AssetSetEnumerator_Construct_AssetSetAdapter(i_assetSet.__getSafeSelf());
        }

        /// <summary>
        /// ConstructNative is virtual and runs here, before any derived constructor body.
        /// </summary>
        public AssetSetEnumerator(Manhattan.AssetSet i_assetSet)
        {
            this.ConstructNative(i_assetSet);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        private static extern bool AssetSetEnumerator_MoveNext(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr AssetSetEnumerator_Get(IntPtr self);

        /// <summary>
        /// After a reset, MoveNext must be called before Current is read, as the IEnumerator
        /// contract requires.
        /// </summary>
        public void Reset()
        {
            __getSafeSelf();
            {
                AssetSetEnumerator_Reset(this.self);
            }
        }

        public bool MoveNext()
        {
            return AssetSetEnumerator_MoveNext(__getSafeSelf());
        }

        /// <summary>
        /// The native pointer of an enumerator that is not disposed yet.
        /// </summary>
        private IntPtr __getSafeSelf()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(AssetSetEnumerator));
            }
            return self;
        }

        /// <summary>
        /// The asset at the current position, wrapped as native code returns it.
        /// </summary>
        private Manhattan.Asset Asset_get()
        {
            return (Manhattan.Asset)PInvokeUtilities.IntPtrToObject(AssetSetEnumerator_Get(self), typeof(Manhattan.Asset));
        }
    }
}
