/*
 * Holds a constant Vector4 for a shader sampler and passes it on when the sampler is bound.
 * Setting Value only stores it; Bind, given a native sampler pointer, hands the stored value to
 * SetValue_private. This object's own native pointer is recorded by InitSelf and released by
 * Dispose.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Represents a Constant sampler that can be binded to a shader
	/// </summary>
	public class PS3ConstantSampler : PS3Sampler, IDisposable, INativeReference
	{
        #region Native call
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3ConstantSampler_Destruct")]
		private static extern void PS3ConstantSampler_Destruct(IntPtr self);
		#endregion Native call

        [Ixtarex.Templates.TemplateIgnore(true)]private IntPtr self;
        private Action disposing;
        private bool autoDestroy;
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetValue_private(IntPtr sampler, Vector4 value)
		{
		}
		
		// The sampler value
        public Vector4 Value 
        { 
            // Only stores the value: a sampler bound earlier sees the change at its next Bind,
            // since nothing here rebinds.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            { 
                this.value = value;
            }
        }

        private Vector4 value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PS3ConstantSampler()
        {
        }

        /// <summary>
        /// The target is the native sampler the caller passes, not this object's self pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Bind(IntPtr glitchSampler, bool init)
        {
            SetValue_private(glitchSampler, value);
        }

        #region Destructors
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                disposing += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                disposing -= value;
            }
        }

        /// <summary>
        /// autoDestroy defaults to true, which makes this object the owner that Dispose destructs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Clearing self after the destruct makes a repeat call a no-op.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                disposed = true;
                disposing?.Invoke();
                PS3ConstantSampler_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        [Ixtarex.Templates.TemplateIgnore(true)]
		IntPtr INativeReference.Self 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return self; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Skipped when this object does not own the pointer or has already been disposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (!disposed && autoDestroy)
			{
				Dispose2(true);
				GC.SuppressFinalize(this);
			}
		}

        /// <summary>
        /// Override point for subclasses; CloseHandle must still run for the native object to be
        /// destructed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }
        #endregion Destructors
    } // PS3ConstantSampler
	
} // Ixtarex
