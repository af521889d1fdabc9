using System;
using System.Collections.Concurrent;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Finds the managed object of a native pointer: objects check themselves in under their native
	/// object before the native side works on them, and a pointer that native code hands back is
	/// looked up here. The objects are held weakly, so checking in keeps none alive.
	/// </summary>
	public class NativeManager
	{
		private static readonly NativeManager instance = new NativeManager();

		private readonly ConcurrentDictionary<IntPtr, WeakReference<object>> objects = new ConcurrentDictionary<IntPtr, WeakReference<object>>();

		public static NativeManager Instance()
		{
			return instance;
		}

		public void CheckInNative(INativeReference reference)
		{
			var self = reference.Self;
			if (self != IntPtr.Zero)
				objects[self] = new WeakReference<object>(reference);
		}

		/// <summary>
		/// The object checked in under the pointer, or null.
		/// </summary>
		public object Find(IntPtr pointer)
		{
			WeakReference<object> entry;
			object target;
			return objects.TryGetValue(pointer, out entry) && entry.TryGetTarget(out target) ? target : null;
		}
	}
}
