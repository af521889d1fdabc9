/*
 * Wraps a native spring joint whose pointer comes from SpringJoint2D_Construct in the constructor
 * and is owned by this wrapper. Damping ratio, frequency and distance are write-only properties
 * that forward each value to native code with no check on the managed side. Disposal follows the
 * same order as the other joint wrappers: notify subscribers, destroy the native spring when it is
 * owned, then zero the pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[Component("Physics/SpringJoint2D", false)]
	public class  SpringJoint2D : AnchoredJoint2D, IDisposable, INativeReference
	{
		/// <summary>
		/// Native spring pointer used by every setter; it is IntPtr.Zero once disposed.
		/// </summary>
		[TemplateIgnore(true)]
		private IntPtr self;
#pragma warning disable 414, 169, 649
		/// <summary>
		/// Delegate list behind the protected Disposing event, invoked by Dispose2 when disposing
		/// is true.
		/// </summary>
		private Action disposingHandler;
#pragma warning restore 414, 169, 649

		/// <summary>
		/// Set only through InitSelf; true means CloseHandle calls SpringJoint2D_Destruct.
		/// </summary>
		private bool autoDestroy;
		private bool disposed;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void SpringJoint2D_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static IntPtr SpringJoint2D_Construct();
		/// <summary>
		/// The native spring is created with autoDestroy true, so Dispose calls
		/// SpringJoint2D_Destruct. ConstructNative runs after self is set but before any subclass
		/// constructor body.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public SpringJoint2D()
		{
			InitSelf(SpringJoint2D_Construct(), true);
			ConstructNative();
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static float SpringJoint2D_GetDampingRatio(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void SpringJoint2D_SetDampingRatio(IntPtr self, float value );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static float SpringJoint2D_GetFrequency(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void SpringJoint2D_SetFrequency(IntPtr self, float value );

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static float SpringJoint2D_GetDistance(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		private extern static void SpringJoint2D_SetDistance(IntPtr self, float value );

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl (MethodImplOptions.NoInlining)] get { return self; } }
		protected event Action Disposing { [MethodImpl (MethodImplOptions.NoInlining)] add { disposingHandler += value; } [MethodImpl (MethodImplOptions.NoInlining)] remove { disposingHandler -= value; }  }
		/// <summary>
		/// Assigns the pointer and ownership flag only; any spring held before is not destroyed
		/// here.
		/// </summary>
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
				SpringJoint2D_Destruct(self);
			}
		}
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
		/// The disposed flag makes this idempotent. Handlers run before destruction so they can
		/// still touch the spring, and self is zeroed afterwards so the setters then pass
		/// IntPtr.Zero.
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
		/// The constructor calls this right after self holds the new spring.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			// value-only child classes need not create a class on the native side
		}
		/// <summary>
		/// Each set calls into native code immediately; no managed copy of these values is kept to
		/// read back.
		/// </summary>
		public float DampingRatio { [MethodImpl (MethodImplOptions.NoInlining)] set {
			SpringJoint2D_SetDampingRatio(self, value);
		}}

		public float Frequency { [MethodImpl (MethodImplOptions.NoInlining)] set {
			SpringJoint2D_SetFrequency(self, value);
		}}

		public float Distance { [MethodImpl (MethodImplOptions.NoInlining)] set {
			SpringJoint2D_SetDistance(self, value);
		}}
	}
}
