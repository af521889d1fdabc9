using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A managed object that holds a native one by its handle. FlashEngine keeps them while their
	/// owners live, renumbers their owners' reference index when its counter wraps, and zeroes the
	/// handle of those it releases itself at its own disposal.
	/// </summary>
	public abstract class NativeObject : IDisposable, INativeReference
	{
		public IntPtr Self { get; set; }

		/// <summary>
		/// The index of the stage generation this object was last registered with.
		/// </summary>
		public int ReferenceIndex { get; set; }

		/// <summary>
		/// True while the native object is held.
		/// </summary>
		public bool Alive => Self != IntPtr.Zero;

		/// <summary>
		/// Releases the native object now.
		/// </summary>
		public void Destroy()
		{
			Dispose();
		}

		public virtual void Dispose()
		{
			Self = IntPtr.Zero;
			GC.SuppressFinalize(this);
		}
	}
}
