using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The world's visibility (potentially visible set) manager: a wrapper of the native manager
	/// that the world owns and hands out by handle.
	/// </summary>
	public class PvsManager : INativeReference
	{
		private IntPtr self;

		internal void InitSelf(IntPtr self)
		{
			this.self = self;
		}

		public IntPtr Self { get { return this.self; } }

		/// <summary>
		/// An object the manager sorts into cells, by its bounds.
		/// </summary>
		public class ObjectInfo
		{
			public AxisBox3 bounds;
		}
	}
}
