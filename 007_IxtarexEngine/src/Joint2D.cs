/*
 * Base wrapper for a native 2D joint: it holds the native pointer, its ownership flag and the
 * disposal logic, and exposes one public property, EnableCollision, which is forwarded to native
 * code. Its constructor creates nothing, so self stays IntPtr.Zero until a derived class calls
 * InitSelf with a pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[Component("Physics/Joint2D", true)]
	public class  Joint2D : Component, IDisposable, INativeReference
	{
		[TemplateIgnore(true)]
		private IntPtr self;
#pragma warning disable 414, 169, 649
		private Action disposingHandler;
#pragma warning restore 414, 169, 649

		/// <summary>
		/// When false, CloseHandle leaves the native joint alone because another owner frees it.
		/// </summary>
		private bool autoDestroy;
		private bool disposed;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void Joint2D_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		[return:MarshalAs(UnmanagedType.U1)]
		private extern static bool Joint2D_GetEnableCollision(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void Joint2D_SetEnableCollision(IntPtr self, [MarshalAs(UnmanagedType.U1)]bool value );

		/// <summary>
		/// Native code writes the force into the memory that ret points to, so the caller supplies
		/// that buffer.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void Joint2D_GetReactionForce(IntPtr self, float timeStep, IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static float Joint2D_GetReactionTorque(IntPtr self, float timeStep);

		[MethodImpl (MethodImplOptions.NoInlining)]
		public Joint2D()
		{
		}

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl (MethodImplOptions.NoInlining)] get { return self; } }
		protected event Action Disposing { [MethodImpl (MethodImplOptions.NoInlining)] add { disposingHandler += value; } [MethodImpl (MethodImplOptions.NoInlining)] remove { disposingHandler -= value; }  }
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			if (autoDestroy)
			{
				Joint2D_Destruct(self);
			}
		}
		/// <summary>
		/// Both this interface method and the public Dispose end in Dispose2(true).
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose2(true);
		}

		/// <summary>
		/// The body runs only once: handlers fire before Joint2D_Destruct, then self is cleared and
		/// disposed latches, so later Dispose calls return at once.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			if (!disposed)
			{
				if(disposing)
				{
					disposingHandler?.Invoke();
				}
				CloseHandle();
				InitSelf(IntPtr.Zero);
				disposed = true;
			}
		}
		/// <summary>
		/// Reads the pointer through the explicit INativeReference.Self, which returns the same
		/// self field used elsewhere.
		/// </summary>
		public bool EnableCollision { [MethodImpl (MethodImplOptions.NoInlining)] set {
			Joint2D_SetEnableCollision((this as INativeReference).Self, value);
		}}
	}
}
