/*
 * Wraps a native animation culler object whose pointer is held in self. The constructor calls
 * ConstructNative, which gets the pointer from the native Construct entry point and stores it
 * through InitSelf. OnStart hands the native object the owning GameObject's native pointer, and
 * OnStop stops it with no arguments. The public Dispose runs Dispose2, which calls CloseHandle to
 * destroy the native object once and zero the pointer. AnimationCullerEnabled and
 * AnimationCullerLowEndDevice are static, so one value is shared by every instance, and both start
 * as false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	[ComponentAttribute("Animation/AnimationCullerComponent", false)]
	[KeepInHeadlessModeAttribute(false)]
	public class AnimationCullerComponent : Component, System.IDisposable, INativeReference, Ixtarex.Aspects.IFastAccess
	{
		public static bool AnimationCullerEnabled;

		public static bool AnimationCullerLowEndDevice;
	

        /// <summary>
        /// Because ConstructNative is virtual, a subclass override runs here, before the subclass's
        /// own constructor body. By the time OnStart can run, self already holds the native
        /// pointer.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public AnimationCullerComponent() { ConstructNative(); }
    
    
        

		
		


		#region Extern methods

		/// <summary>
		/// "__Internal" binds to symbols linked into the host process rather than to a separate
		/// library file.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationCullerComponent_Destruct")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        extern private static void AnimationCullerComponent_Destruct(System.IntPtr self);
		

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationCullerComponent_Construct")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        extern private static System.IntPtr AnimationCullerComponent_Construct();

		/// <summary>
		/// Takes two pointers: this culler's native object and the owning game object's native
		/// object.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationCullerComponent_Start_private")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        extern private static void AnimationCullerComponent_Start_private(System.IntPtr self, System.IntPtr gameObjectOwner);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationCullerComponent_Stop_private")]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
        extern private static void AnimationCullerComponent_Stop_private(System.IntPtr self);
		#endregion


		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void AnimatorComponent_Disposing()
		{
		}
		

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			// The cast reaches the Self property through the INativeReference interface to get the
			// owner's native pointer.
			Start_private(((INativeReference)GameObject).Self);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			Stop_private();
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void Game_DataChanged(object sender, GameApplication.DataChangedEventArgs e)
		{
		}

		[TemplateIgnore(true)]
    	System.IntPtr INativeReference.Self { [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return self; } }

		#region Handle dispose

		protected event System.Action Disposing { [MethodImplAttribute(MethodImplOptions.NoInlining)] add { } [MethodImplAttribute(MethodImplOptions.NoInlining)] remove { } }

        [TemplateIgnore(true)]
        private System.IntPtr self = System.IntPtr.Zero;
		
		private Action disposingHandler;
		/// <summary>
		/// When InitSelf sets this to false, the public Dispose does nothing and the native object
		/// is left alive.
		/// </summary>
		private bool autoDestroy = true;
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void InitSelf(System.IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// This guard lets CloseHandle run more than once: a second call sees a zero pointer
			// and skips Destruct.
			if (self != IntPtr.Zero)
			{
				disposed = true;
				AnimationCullerComponent_Destruct(self);
				// Zeroing after Destruct stops later native calls from being given the freed
				// pointer.
				self = IntPtr.Zero;
			}
		}
        
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
		void System.IDisposable.Dispose() {
		}
		
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// First call with autoDestroy true: Dispose2 runs, then CloseHandle sets disposed to
			// true. A second call sees disposed and returns at once.
			if (!disposed && autoDestroy)
			{
				Dispose2(true);
				GC.SuppressFinalize(this);
			}
		}

		bool disposed = false;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			CloseHandle();
		}		

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			// Passes only the pointer, so autoDestroy keeps its default of true.
			InitSelf(AnimationCullerComponent_Construct());
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void Start_private(System.IntPtr gameObjectOwner)
		{
			AnimationCullerComponent_Start_private(self, gameObjectOwner);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void Stop_private()
		{
			AnimationCullerComponent_Stop_private(self);
		}

		#endregion


static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

[MethodImplAttribute(MethodImplOptions.NoInlining)]
void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
{
}

	}
}
