/*
 * Wraps a native geometry sampler and lets subclasses set, through two protected static helpers,
 * which vertex attribute it reads and which mesh it reads from. Each helper takes the sampler
 * pointer as an argument, so it can target any native sampler, not only this object's self.
 * Release of self follows the shared pattern: InitSelf records the pointer and whether it is
 * owned, and Dispose destructs it once if it is.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Its only constructor is parameterless and leaves self zero until InitSelf runs.
    /// </summary>
    public class PS3GeometrySampler : PS3Sampler, IDisposable, INativeReference
	{
        #region Native call
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3GeometrySampler_Destruct")]
		private static extern void PS3GeometrySampler_Destruct(IntPtr self);
		
		/// <summary>
		/// The enum crosses the native boundary as its underlying integer type, as blittable enums
		/// do.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3GeometrySampler_GetVertexAttribute_private")]
		private static extern glitch.video.E_VERTEX_ATTRIBUTE PS3GeometrySampler_GetVertexAttribute_private(IntPtr sampler);

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3GeometrySampler_SetVertexAttribute_private")]
		private static extern void PS3GeometrySampler_SetVertexAttribute_private(IntPtr sampler, glitch.video.E_VERTEX_ATTRIBUTE attr);

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3GeometrySampler_GetMesh_private")]
		private static extern IntPtr PS3GeometrySampler_GetMesh_private(IntPtr sampler);

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3GeometrySampler_SetMesh_private")]
		private static extern void PS3GeometrySampler_SetMesh_private(IntPtr sampler, IntPtr mesh);
		#endregion Native call

        [Ixtarex.Templates.TemplateIgnore(true)]private IntPtr self;
        private Action disposing;
        private bool autoDestroy;
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetVertexAttribute_private(IntPtr sampler, glitch.video.E_VERTEX_ATTRIBUTE attr)
		{
			PS3GeometrySampler_SetVertexAttribute_private(sampler, attr);
		}

        /// <summary>
        /// The mesh is a raw native pointer; this call neither wraps it nor tracks its lifetime.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetMesh_private(IntPtr sampler, IntPtr mesh)
		{
			PS3GeometrySampler_SetMesh_private(sampler, mesh);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PS3GeometrySampler()
        {
        }

        #region Destructors
        /// <summary>
        /// Subscribers are told just before the native object is destructed, while self still
        /// points at it.
        /// </summary>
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// disposed is set only when there is a pointer to destruct; if self is zero, nothing
        /// changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                disposed = true;
                disposing?.Invoke();
                PS3GeometrySampler_Destruct(self);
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
        /// A borrowed pointer (autoDestroy false) is never destructed here, and a second call
        /// returns at once.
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
        /// Virtual hook; an override that skips CloseHandle leaves the native object alive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }
        #endregion Destructors
    } // PS3GeometrySampler
	
} // Ixtarex
