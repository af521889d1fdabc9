/*
 * Wraps a native animation dictionary built from an AnimationSet. The constructor passes the set's
 * Handle to the native create call and stores the result in both self and handle through InitSelf.
 * AddClip copies the clip name into unmanaged ANSI memory, registers it with a database ID and
 * clip ID, and frees that memory afterwards. Both Dispose entry points lead to CloseHandle.
 * CloseHandle raises the Disposing subscribers first, then destroys the native object and clears
 * both pointer fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class AnimationDictionary : System.IDisposable, INativeReference
	{
        /// <summary>
        /// Mirrors self: InitSelf sets both and CloseHandle clears both, so Handle reads
        /// IntPtr.Zero after disposal.
        /// </summary>
        private System.IntPtr handle;

        public System.IntPtr Handle {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get { return handle; }
        }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationDictionary_Destruct")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        extern private static void AnimationDictionary_Destruct(System.IntPtr self);
		

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationDictionary_Create_private")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        extern private static System.IntPtr AnimationDictionary_Create_private(System.IntPtr animationSet);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationDictionary_AddClip_private")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        extern private static void AnimationDictionary_AddClip_private(System.IntPtr animationDictionary, System.IntPtr clipName, int databaseID, int clipID);
		
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
		public AnimationDictionary(AnimationSet animationSet)
		{
			// animationSet must not be null, because reading its Handle would throw before any
			// native call is made.
			InitSelf(AnimationDictionary_Create_private(animationSet.Handle));
		}		

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void AddClip(string clipName, int databaseID, int clipID)
		{
			// Delegates to the static helper, passing this dictionary's native pointer explicitly.
			AddClip_private(self, clipName, databaseID, clipID);
		}
		
		[TemplateIgnore(true)]
    	System.IntPtr INativeReference.Self { [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return self; } }

		#region Handle dispose

		/// <summary>
		/// Subscribers are stored in disposingHandler and invoked from CloseHandle.
		/// </summary>
		protected event System.Action Disposing { [MethodImplAttribute(MethodImplOptions.NoInlining)] add { disposingHandler += value; } [MethodImplAttribute(MethodImplOptions.NoInlining)] remove { disposingHandler -= value; } }

        [TemplateIgnore(true)]
        private System.IntPtr self = System.IntPtr.Zero;
		
		private Action disposingHandler;
		private bool autoDestroy = true;
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void InitSelf(System.IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			handle = _self;
			this.autoDestroy = autoDestroy;
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			if (self != System.IntPtr.Zero)
			{
				disposed = true;
				// Handlers run before Destruct, so they can still see a live Handle. The
				// null-conditional call skips this step when there are no subscribers.
				disposingHandler?.Invoke();
				AnimationDictionary_Destruct(self);
				self = System.IntPtr.Zero;
				handle = System.IntPtr.Zero;
			}
		}
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
		void System.IDisposable.Dispose() {
			// Forwards to the public Dispose, so a using block goes through the same disposed and
			// autoDestroy checks.
			Dispose();
		}
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (!disposed && autoDestroy)
			{
				Dispose2(true);
				System.GC.SuppressFinalize(this);
			}
		}

		bool disposed = false;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			CloseHandle();
		}		

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected static void AddClip_private(System.IntPtr animationDictionary, string clipName, int databaseID, int clipID)
		{
			// A null or empty name is passed as IntPtr.Zero with no allocation. For example, ""
			// gives Zero, while "run" gives a 4-byte null-terminated ANSI buffer.
			System.IntPtr name = string.IsNullOrEmpty(clipName) ? System.IntPtr.Zero : Marshal.StringToHGlobalAnsi(clipName);
			try
			{
				AnimationDictionary_AddClip_private(animationDictionary, name, databaseID, clipID);
			}
			finally
			{
				// Frees only a buffer that was actually allocated. Because this sits in finally,
				// the buffer is freed even if the native call throws.
				if (name != System.IntPtr.Zero)
					Marshal.FreeHGlobal(name);
			}
		}

		#endregion

	}
}
