/*
 * Wraps a native animation set and ties its lifetime to this object. The constructor creates the
 * native object and records its pointer through InitSelf. AddAnimationLibrary and Compile forward
 * that pointer, with a ColladaDatabase's Handle, to native entry points. Dispose runs the
 * Disposing handlers and then destroys the native object at most once. The retargeting switch is
 * static and takes no instance pointer, so it acts on the native side as a whole.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class AnimationSet : INativeReference, IDisposable
	{
		/// <summary>
		/// Raised inside CloseHandle before the native destructor runs, so handlers still see a
		/// live native pointer.
		/// </summary>
		protected event Action Disposing;

		[TemplateIgnore(true)]
		private IntPtr self;

		/// <summary>
		/// When false, Dispose does nothing and leaves the native object to whoever owns it.
		/// </summary>
		private bool autoDestroy;

		private bool disposed;

		/// <summary>
		/// Mirror of self exposed through Handle; both are set and cleared together.
		/// </summary>
		private IntPtr handle;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationSet_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void AnimationSet_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationSet_Create_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr AnimationSet_Create_private();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationSet_AddAnimationLibrary_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void AnimationSet_AddAnimationLibrary_private(IntPtr animationSet, IntPtr animationDatabase);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationSet_Compile_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void AnimationSet_Compile_private(IntPtr animationSet);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationSet_CreateAnimator_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr AnimationSet_CreateAnimator_private(IntPtr animationSet);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationSet_EnableRetargetingFeature")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void AnimationSet_EnableRetargetingFeature([MarshalAs(UnmanagedType.U1)] bool enable);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnimationSet_IsRetargetingFeatureAvailable")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool AnimationSet_IsRetargetingFeatureAvailable();

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return self;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			handle = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// A zero pointer makes repeated calls do nothing.
			if (self != IntPtr.Zero)
			{
				disposed = true;
				Disposing?.Invoke();
				AnimationSet_Destruct(self);
				self = IntPtr.Zero;
				handle = IntPtr.Zero;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Both guards must pass; with autoDestroy false the object is never destroyed from
			// here and disposed stays false.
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void AddAnimationLibrary_private(IntPtr animationSet, IntPtr animationDatabase)
		{
			AnimationSet_AddAnimationLibrary_private(animationSet, animationDatabase);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void Compile_private(IntPtr animationSet)
		{
			AnimationSet_Compile_private(animationSet);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void EnableRetargetingFeature([MarshalAs(UnmanagedType.U1)] bool enable)
		{
			AnimationSet_EnableRetargetingFeature(enable);
		}

		public IntPtr Handle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return handle;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AnimationSet()
		{
			InitSelf(AnimationSet_Create_private());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddAnimationLibrary(ColladaDatabase database)
		{
			// Passes database.Handle, which is IntPtr.Zero if that database has already been
			// disposed; a null database throws NullReferenceException here.
			AddAnimationLibrary_private(self, database.Handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Compile()
		{
			// Acts on the current self, which is IntPtr.Zero after Dispose.
			Compile_private(self);
		}
	}
}
