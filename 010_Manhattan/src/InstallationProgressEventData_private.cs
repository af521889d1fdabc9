/*
 * Holds a native progress event data pointer and serves as the implementation behind
 * Installation.ProgressEventData. Each property calls native code on every read, and nothing is
 * cached here. Dispose runs the native destructor once and clears the pointer. No GC handles are
 * involved, so CloseHandle has nothing to free.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Manhattan
{
// * ----------------------------------------------------------------------------------------- * //

internal partial class InstallationProgressEventData_private : System.IDisposable, INativeReference
{
	#region P/Invoke

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern void InstallationProgressEventData_private_Destruct(System.IntPtr /* InstallationProgressEventData_private* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern System.IntPtr /* AssetSet* */ InstallationProgressEventData_private_GetContext(System.IntPtr /* InstallationProgressEventData_private* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern InstallationProgressEventData_private.State /* InstallationProgressEventData_private::State */ InstallationProgressEventData_private_GetState(System.IntPtr /* InstallationProgressEventData_private* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern System.IntPtr /* AssetSetInstallationProgress* */ InstallationProgressEventData_private_GetProgress(System.IntPtr /* InstallationProgressEventData_private* */ self);

	#endregion


	#region Lifetime Management

	/// <summary>
	/// Native event data pointer; zero after Dispose.
	/// </summary>
	[DoNotSerialize]
	System.IntPtr /* InstallationProgressEventData_private* */ self;
	bool disposed;

	[DoNotSerialize]
	System.IntPtr /* InstallationProgressEventData_private* */ INativeReference.Self
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return this.self;
		}
	}

	protected event System.Action Disposing;


	[MethodImpl(MethodImplOptions.NoInlining)]
	internal InstallationProgressEventData_private(System.IntPtr /* InstallationProgressEventData_private* */ _self)
	{
		InitSelf(_self);
	}

	/// <summary>
	/// Stores the pointer only when none is set yet; a second call does nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal void InitSelf(System.IntPtr /* InstallationProgressEventData_private* */ _self)
	{
		if (this.self == System.IntPtr.Zero)
		{
			this.self = _self;
		}
	}


	/// <summary>
	/// Only the zero check; this type holds no handles to free.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	void CloseHandle()
	{
		if (this.self == System.IntPtr.Zero)
		{
			return;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void System.IDisposable.Dispose()
	{
		Dispose();
	}

	/// <summary>
	/// Runs once: Disposing handlers and Dispose2 first, then the native destructor, then self is
	/// cleared. A second call does nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Dispose()
	{
		if (!this.disposed)
		{
			if (this.Disposing != null)
			{
				this.Disposing();
			}

			Dispose2(true);
			InstallationProgressEventData_private_Destruct(self);
			CloseHandle();
			this.self = System.IntPtr.Zero;
			this.disposed = true;

			// Suppress finalization.
			GC.SuppressFinalize(this);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	protected virtual void Dispose2(bool disposing)
	{
	}
	#endregion


	/// <summary>
	/// The asset set being installed, read from native code on each access.
	/// </summary>
	public AssetSet Context
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// PInvokeUtilities.IntPtrToObject turns the native asset set pointer into an AssetSet.
			return (AssetSet)PInvokeUtilities.IntPtrToObject(InstallationProgressEventData_private_GetContext(self), typeof(AssetSet));
		}
	}

	public State CurrentState
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// The native value is mapped onto State by number, so the enum order must match the
			// native type.
			return InstallationProgressEventData_private_GetState(self);
		}
	}

	/// <summary>
	/// A new progress wrapper on each read; ProgressEventData disposes the one it read before.
	/// </summary>
	public AssetSetInstallationProgress Progress
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return new AssetSetInstallationProgress(InstallationProgressEventData_private_GetProgress(self));
		}
	}


		#region Types

	/// <summary>
	/// Running is 0, Paused 1 and Finished 2; these must line up with the native state values.
	/// </summary>
	public enum State : int
	{
		Running,
		Paused,
		Finished,
	}
	#endregion
}

// * ----------------------------------------------------------------------------------------- * //

}
