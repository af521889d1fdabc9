using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.Engine;

namespace PhysicsBox2D
{
	/// <summary>
	/// Copies a list of points into one native block per thread, which stays valid until the next
	/// copy on the same thread: long enough for the native call it is handed to.
	/// </summary>
	public static class TempVector2Array
	{
		[ThreadStatic]
		static IntPtr buffer;
		[ThreadStatic]
		static int capacity;

		public static IntPtr ToTempVector2dArray(this List<Vector2> points)
		{
			int size = Marshal.SizeOf<Vector2>();
			if (points.Count > capacity)
			{
				buffer = buffer == IntPtr.Zero ? Marshal.AllocHGlobal(points.Count * size) : Marshal.ReAllocHGlobal(buffer, points.Count * size);
				capacity = points.Count;
			}
			for (int i = 0; i < points.Count; i++)
			{
				Marshal.StructureToPtr(points[i], buffer + i * size, false);
			}
			return buffer;
		}
	}
}
