/*
 * Gives a shader sampler an image by path. Path only stores the string; Bind converts it to a
 * native ANSI string, passes it to the native sampler named by the caller, and frees it again.
 * This object's own native pointer is owned and released through InitSelf and Dispose, like the
 * other sampler wrappers.
 */
using System;
using System.Runtime.CompilerServices;
using System.IO;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Represents an image sampler that can be binded to a shader
	/// </summary>
	public class PS3ImageSampler : PS3Sampler, IDisposable, INativeReference
	{
        #region Native call
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3ImageSampler_Destruct")]
		private static extern void PS3ImageSampler_Destruct(IntPtr self);
		
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3ImageSampler_GetImagePath_private")]
		private static extern IntPtr PS3ImageSampler_GetImagePath_private(IntPtr sampler);

		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint="PS3ImageSampler_SetImagePath_private")]
		[return:System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private static extern bool PS3ImageSampler_SetImagePath_private(IntPtr sampler, IntPtr path);
		#endregion Native call

        /// <summary>
        /// Null means no image; Bind then passes a zero pointer instead of a string.
        /// </summary>
        private string m_imagePath;

        [Ixtarex.Templates.TemplateIgnore(true)]private IntPtr self;
        private Action disposing;
        private bool autoDestroy;
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PS3ImageSampler()
        {
        }

        /// <summary>
        /// The unmanaged copy lives only for this call and is freed in finally even if the native
        /// call throws, so native code that keeps the path has to copy it. For example, "a.png"
        /// becomes a 6-byte zero-terminated ANSI buffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Bind(IntPtr glitchSampler, bool init)
        {
            IntPtr path = m_imagePath == null ? IntPtr.Zero : System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(m_imagePath);
            try
            {
                PS3ImageSampler_SetImagePath_private(glitchSampler, path);
            }
            finally
            {
                if (path != IntPtr.Zero) System.Runtime.InteropServices.Marshal.FreeHGlobal(path);
            }
        }

        /// <summary>
        /// Path to the content file that the sampler will use
        /// </summary>
        public string Path 
        { 
            // Only stores the path; it reaches native code at the next Bind.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            { 
                m_imagePath = value;
            }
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
        /// autoDestroy defaults to true, so pass false only for a pointer owned elsewhere.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Disposing handlers run before the native destruct; clearing self afterwards turns a
        /// second call into a no-op.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                disposed = true;
                disposing?.Invoke();
                PS3ImageSampler_Destruct(self);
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
        /// Nothing happens for a non-owning wrapper or after the first disposal.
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }
        #endregion Destructors
    } // PS3ImageSampler
	
} // Ixtarex
