/*
 * Holds the native data for an installation's started event, wrapped by
 * Installation.StartedEventData while its handlers run. Its only value is Context, read from
 * native code on each access. Dispose runs the native destructor once and clears the pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Manhattan
{
// * ----------------------------------------------------------------------------------------- * //

internal partial class InstallationStartedEventData_private : System.IDisposable, INativeReference
{
	#region P/Invoke

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern void InstallationStartedEventData_private_Destruct(System.IntPtr /* InstallationStartedEventData_private* */ self);

	[DllImport("__Internal", CallingConvention=CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	static extern System.IntPtr /* AssetSet* */ InstallationStartedEventData_private_GetContext(System.IntPtr /* InstallationStartedEventData_private* */ self);

	#endregion


	#region Lifetime Management

	/// <summary>
	/// Native event data pointer; zero after Dispose.
	/// </summary>
	[DoNotSerialize]
	System.IntPtr /* InstallationStartedEventData_private* */ self;
	bool disposed;

	[DoNotSerialize]
	System.IntPtr /* InstallationStartedEventData_private* */ INativeReference.Self
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return this.self;
		}
	}

	protected event System.Action Disposing;


	[MethodImpl(MethodImplOptions.NoInlining)]
	internal InstallationStartedEventData_private(System.IntPtr /* InstallationStartedEventData_private* */ _self)
	{
		InitSelf(_self);
	}

	/// <summary>
	/// Stores the pointer only when none is set yet; a second call does nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal void InitSelf(System.IntPtr /* InstallationStartedEventData_private* */ _self)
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
	/// Order: Disposing handlers, Dispose2, the native destructor, then the pointer is cleared;
	/// later calls do nothing.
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
			InstallationStartedEventData_private_Destruct(self);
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
			return (AssetSet)PInvokeUtilities.IntPtrToObject(InstallationStartedEventData_private_GetContext(self), typeof(AssetSet));
		}
	}


		#region Types
	#endregion
}

// * ----------------------------------------------------------------------------------------- * //

}
