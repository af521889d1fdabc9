using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// m_curve is set to a new Curve before any constructor body runs, so a track never starts with
    /// a null curve.
    /// </summary>
    public class PS3AnimationTrack
    {
        private Curve m_curve = new Curve();
        private EventHandler changed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PS3AnimationTrack()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PS3AnimationTrack(Curve curve)
        {
        }

        [AllowNull(false)]
        public Curve Curve 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            { 
            }
        }

        public event EventHandler Changed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }
            
    } // PS3AnimationTrack

	/// <summary>
	/// Utility class
	/// </summary>
	public class PS3AnimationSampler : PS3Sampler, IDisposable, INativeReference
	{
        #region Native call
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3AnimationSampler_Destruct")]
		private static extern void PS3AnimationSampler_Destruct(IntPtr self);

		/// <summary>
		/// Times and values come back as raw pointers with no length. The count comes from
		/// GetTimeCount and the value layout from GetValueStride.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3AnimationSampler_GetValues_private")]
		private static extern IntPtr PS3AnimationSampler_GetValues_private(IntPtr sampler);

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3AnimationSampler_GetTimes_private")]
		private static extern IntPtr PS3AnimationSampler_GetTimes_private(IntPtr sampler);

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3AnimationSampler_GetTimeCount_private")]
		private static extern int PS3AnimationSampler_GetTimeCount_private(IntPtr sampler);

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3AnimationSampler_GetValueStride_private")]
		private static extern int PS3AnimationSampler_GetValueStride_private(IntPtr sampler);

		/// <summary>
		/// The native call receives bare pointers plus a count. Both buffers must stay allocated
		/// and unmoved until the call returns.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3AnimationSampler_SetTimesAndValues_private")]
		private static extern void PS3AnimationSampler_SetTimesAndValues_private(IntPtr sampler, IntPtr times, IntPtr values, int count);
		#endregion Native call
        
        private float m_discretizationStep = 0.034f;
        
        [AllowNull(false)]
        [List(false, false, true)]
        public List<PS3AnimationTrack> AnimationCurves 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
            }
        }

        /// <summary>
        /// The list starts empty rather than null.
        /// </summary>
        private List<PS3AnimationTrack> m_curves = new List<PS3AnimationTrack>();

        [Ixtarex.Templates.TemplateIgnore(true)]private IntPtr self;
        private Action disposing;
        private bool autoDestroy;
        private bool disposed;

        // Events
		/// <summary>
		/// Called when a curve values has been changed
		/// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCurveChanged(object o, EventArgs e)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PS3AnimationSampler()
        {
        }

        /// <summary>
        /// This overrides PS3Sampler.Bind, so calls made through a PS3Sampler reference run this
        /// version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Bind(IntPtr glitchSampler, bool init)
        {
        }
        
        /// <summary>
        /// The method is static and takes the sampler pointer explicitly, so it can target any
        /// native sampler, not only this instance's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void SetTimesAndValues_private(IntPtr sampler, IntPtr times, IntPtr values, int count)
        {
            PS3AnimationSampler_SetTimesAndValues_private(sampler, times, values, count);
        }

        public float DiscretizationStep 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
            }
        }

        #region Destructors
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                disposed = true;
                PS3AnimationSampler_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        [Ixtarex.Templates.TemplateIgnore(true)]
		IntPtr INativeReference.Self 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return self; }
        }

        /// <summary>
        /// Using blocks and IDisposable casts call this member. Calls on a PS3AnimationSampler
        /// reference call the public Dispose.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (!disposed && autoDestroy)
			{
				Dispose2(true);
				GC.SuppressFinalize(this);
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }
        #endregion Destructors
    } // PS3AnimationSampler
	
} // Ixtarex
