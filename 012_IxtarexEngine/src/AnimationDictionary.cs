using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class AnimationDictionary : System.IDisposable, INativeReference
	{
        private System.IntPtr handle;

        public System.IntPtr Handle {
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get;
        }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationDictionary_Destruct")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        extern private static void AnimationDictionary_Destruct(System.IntPtr self);
		

		/// <summary>
		/// Needs the native pointer of the animation set, not the managed object.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationDictionary_Create_private")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        extern private static System.IntPtr AnimationDictionary_Create_private(System.IntPtr animationSet);

		/// <summary>
		/// The clip name reaches native code as a raw pointer. A managed string has to be
		/// marshalled to native memory first, and that memory must stay valid until the call
		/// returns.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationDictionary_AddClip_private")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        extern private static void AnimationDictionary_AddClip_private(System.IntPtr animationDictionary, System.IntPtr clipName, int databaseID, int clipID);
		
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
		public AnimationDictionary(AnimationSet animationSet)
		{
		}		

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void AddClip(string clipName, int databaseID, int clipID)
		{
		}
		
		[TemplateIgnore(true)]
    	System.IntPtr INativeReference.Self { [MethodImplAttribute(MethodImplOptions.NoInlining)] get; }

		#region Handle dispose

		protected event System.Action Disposing { [MethodImplAttribute(MethodImplOptions.NoInlining)] add { } [MethodImplAttribute(MethodImplOptions.NoInlining)] remove { } }

        /// <summary>
        /// IntPtr.Zero here means no native dictionary is attached yet.
        /// </summary>
        [TemplateIgnore(true)]
        private System.IntPtr self = System.IntPtr.Zero;
		
		private Action disposingHandler;
		/// <summary>
		/// Defaults to true, matching the default of InitSelf's autoDestroy parameter.
		/// </summary>
		private bool autoDestroy = true;
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void InitSelf(System.IntPtr _self, bool autoDestroy = true)
		{
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
		}
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
		void System.IDisposable.Dispose() {
		}
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
		}

		bool disposed = false;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
		}		

		/// <summary>
		/// Takes the name as a string, unlike the extern entry point, which takes an IntPtr.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected static void AddClip_private(System.IntPtr animationDictionary, string clipName, int databaseID, int clipID)
		{
		}

		#endregion

	}
}
