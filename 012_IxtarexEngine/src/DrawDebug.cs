namespace Ixtarex.Engine
{
	using System;

	/// <summary>
	/// Debug shapes designed to be drawn by the platform. Commands are received and sent by two buffers, 
	/// a frame (readBuffer) is processed by the platform while the next frame 
	/// (written by writeBuffer), when a call to DrawDebug::SwapAndClear bufers are exchanged. DrawDebug 
	/// commands are then added to the command buffer by calling one of the DrawXX functions. 
	/// </summary>
	public class DrawDebug : System.IDisposable, INativeReference
	{
		[Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		private nint self;

		/// <summary>
		/// Dispose invokes this event; subclasses can add handlers that run alongside CloseHandle.
		/// </summary>
		protected event System.Action Disposing;

		private bool autoDestroy;

		protected void InitSelf(nint _self, bool autoDestroy = true)
		{
			// Only when autoDestroy is true does Dispose reach CloseHandle and destruct the native
			// object; with false, Dispose just marks the instance disposed. Plain assignment
			// replaces any earlier handler, so calling InitSelf twice does not queue CloseHandle
			// twice.
			if (autoDestroy)
				Disposing = CloseHandle;

			this.autoDestroy = autoDestroy;
			self = _self;
		}

		[Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		nint INativeReference.Self
		{
			get
			{
				// self is set only through InitSelf; an instance that was never initialised throws
				// here instead of handing a null pointer to native code.
				if (self == 0)
					throw new System.NullReferenceException();

				return self;
			}
		}

		private bool disposed = false;

		/// <inheritdoc/>
		void System.IDisposable.Dispose()
		{
			// The flag makes repeated Dispose calls no-ops, so the Disposing handlers run at most
			// once.
			if (!disposed)
			{
				if (Disposing != null)
					Disposing.Invoke();

				disposed = true;
			}
		}

		/// <inheritdoc/>
		public void Dispose()
		{
			((System.IDisposable)this).Dispose();
			// Only the public Dispose suppresses finalization; disposing through the IDisposable
			// interface leaves it in place.
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// "__Internal" resolves the symbol in the running executable rather than a separate
		/// library, and Cdecl must match how the native functions are declared.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void DrawDebug_Destruct(System.IntPtr self);

		/// <summary>
		/// Empty hook for subclasses; it runs inside CloseHandle, so only when autoDestroy was
		/// true, and before the native object is destructed.
		/// </summary>
		protected virtual void Dispose2(bool disposing)
		{
			CloseHandle();
		}

		private void CloseHandle()
		{
			// Dispose2 runs before DrawDebug_Destruct so an override still sees a live handle.
			Dispose2(true);

			DrawDebug_Destruct(self);
		}

		/// <summary>
		/// Adds a point command with given color
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void DrawDebug_DrawPoint_private(System.IntPtr point, System.IntPtr color, double duration);
		/// <summary>
		/// The draw wrappers are static and pass no instance handle, so they work without any
		/// DrawDebug instance being created or initialised.
		/// </summary>
		protected static void DrawPoint_private(Ixtarex.Engine.Vector3 point, Ixtarex.Engine.Color color, double duration)
		{
			DrawDebug_DrawPoint_private(NativeInterop.CPtr(point), NativeInterop.CPtr(color), duration);
		}

		/// <summary>
		/// Adds a line command with given color
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void DrawDebug_DrawLine_private(System.IntPtr line, System.IntPtr color, double duration);
		protected static void DrawLine_private(Ixtarex.Engine.Segment3 line, Ixtarex.Engine.Color color, double duration)
		{
			DrawDebug_DrawLine_private(NativeInterop.CPtr(line), NativeInterop.CPtr(color), duration);
		}

		/// <summary>
		/// Adds a line command with given color
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void DrawDebug_DrawLine_private0(System.IntPtr start, System.IntPtr end, System.IntPtr color, double duration);
		/// <summary>
		/// C exports cannot be overloaded, so each DrawLine overload binds to its own suffixed
		/// entry point (_private, _private0, _private1), and the argument order must match that
		/// native signature exactly.
		/// </summary>
		protected static void DrawLine_private(Ixtarex.Engine.Vector3 start, Ixtarex.Engine.Vector3 end, Ixtarex.Engine.Color color, double duration)
		{
			DrawDebug_DrawLine_private0(NativeInterop.CPtr(start), NativeInterop.CPtr(end), NativeInterop.CPtr(color), duration);
		}

		/// <summary>
		/// Adds a line command with given color
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void DrawDebug_DrawLine_private1(System.IntPtr start, System.IntPtr dir, float length, System.IntPtr color, double duration);
		protected static void DrawLine_private(Ixtarex.Engine.Vector3 start, Ixtarex.Engine.Vector3 dir, float length, Ixtarex.Engine.Color color, double duration)
		{
			DrawDebug_DrawLine_private1(NativeInterop.CPtr(start), NativeInterop.CPtr(dir), length, NativeInterop.CPtr(color), duration);
		}

		/// <summary>
		/// Adds a bounding box command with given color
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void DrawDebug_DrawAABB_private(System.IntPtr min, System.IntPtr max, System.IntPtr color, double duration);
		/// <summary>
		/// min and max are passed as given; nothing here checks that min is below max on each axis.
		/// </summary>
		protected static void DrawAABB_private(Ixtarex.Engine.Vector3 min, Ixtarex.Engine.Vector3 max, Ixtarex.Engine.Color color, double duration)
		{
			DrawDebug_DrawAABB_private(NativeInterop.CPtr(min), NativeInterop.CPtr(max), NativeInterop.CPtr(color), duration);
		}

		/// <summary>
		/// Adds a circle command with given color
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void DrawDebug_DrawCircle_private(System.IntPtr center, float radius, System.IntPtr color, double duration);
		/// <summary>
		/// radius is passed as given, with no check here for zero or negative values.
		/// </summary>
		protected static void DrawCircle_private(Ixtarex.Engine.Vector3 center, float radius, Ixtarex.Engine.Color color, double duration)
		{
			DrawDebug_DrawCircle_private(NativeInterop.CPtr(center), radius, NativeInterop.CPtr(color), duration);
		}

		/// <summary>
		/// Adds an arrow command with given color
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void DrawDebug_DrawArrow_private(System.IntPtr position, System.IntPtr dir, System.IntPtr color, double duration);
		protected static void DrawArrow_private(Ixtarex.Engine.Vector3 position, Ixtarex.Engine.Vector3 dir, Ixtarex.Engine.Color color, double duration)
		{
			DrawDebug_DrawArrow_private(NativeInterop.CPtr(position), NativeInterop.CPtr(dir), NativeInterop.CPtr(color), duration);
		}

		/// <summary>
		/// Adds a polygon command with given color. The polygon is required to be defined by 4 points lying on the same plane. 
		/// If 3 points are all that is required the 4th one can be passed the same arbitrary value as one of the other points
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void DrawDebug_DrawPoly_private(System.IntPtr a, System.IntPtr b, System.IntPtr c, System.IntPtr d, System.IntPtr color, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool filled, double duration);
		protected static void DrawPoly_private(Ixtarex.Engine.Vector3 a, Ixtarex.Engine.Vector3 b, Ixtarex.Engine.Vector3 c, Ixtarex.Engine.Vector3 d, Ixtarex.Engine.Color color, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool filled, double duration)
		{
			// filled crosses as a single byte because of the U1 marshalling on the extern, so the
			// native function must take a one-byte bool; default bool marshalling would pass four
			// bytes.
			DrawDebug_DrawPoly_private(NativeInterop.CPtr(a), NativeInterop.CPtr(b), NativeInterop.CPtr(c), NativeInterop.CPtr(d), NativeInterop.CPtr(color), filled, duration);
		}

		/// <summary>
		/// Swaps the buffers and clears the write buffer. Must be called by the game to send the draw commands to the platform.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void DrawDebug_SwapAndClear();
		/// <summary>
		/// Commands queued before this call are handed to the platform; anything queued after it
		/// goes into the cleared buffer and waits for the next swap.
		/// </summary>
		public static void SwapAndClear()
		{
			DrawDebug_SwapAndClear();
		}

		/// <summary>
		/// Adds a point command with given color
		/// </summary>
		public static void DrawPoint(Ixtarex.Engine.Vector3 point, Ixtarex.Engine.Color color, double duration = 0.0)
		{
			DrawPoint_private(point, color, duration);
		}

		/// <summary>
		/// Adds a line command with given color
		/// </summary>
		public static void DrawLine(Ixtarex.Engine.Segment3 line, Ixtarex.Engine.Color color, double duration = 0.0)
		{
			DrawLine_private(line, color, duration);
		}

		/// <summary>
		/// Adds a line command with given color
		/// </summary>
		public static void DrawLine(Ixtarex.Engine.Vector3 start, Ixtarex.Engine.Vector3 end, Ixtarex.Engine.Color color, double duration = 0.0)
		{
			DrawLine_private(start, end, color, duration);
		}

		/// <summary>
		/// Adds a line command with given color
		/// </summary>
		public static void DrawLine(Ixtarex.Engine.Vector3 start, Ixtarex.Engine.Vector3 dir, float length, Ixtarex.Engine.Color color, double duration = 0.0)
		{
			DrawLine_private(start, dir, length, color, duration);
		}

		/// <summary>
		/// Adds a bounding box command with given color
		/// </summary>
		public static void DrawAABB(Ixtarex.Engine.Vector3 min, Ixtarex.Engine.Vector3 max, Ixtarex.Engine.Color color, double duration = 0.0)
		{
			DrawAABB_private(min, max, color, duration);
		}

		/// <summary>
		/// Adds a circle command with given color
		/// </summary>
		public static void DrawCircle(Ixtarex.Engine.Vector3 center, float radius, Ixtarex.Engine.Color color, double duration = 0.0)
		{
			DrawCircle_private(center, radius, color, duration);
		}

		/// <summary>
		/// Adds an arrow command with given color
		/// </summary>
		public static void DrawArrow(Ixtarex.Engine.Vector3 position, Ixtarex.Engine.Vector3 dir, Ixtarex.Engine.Color color, double duration = 0.0)
		{
			DrawArrow_private(position, dir, color, duration);
		}

		/// <summary>
		/// Adds a polygon command with given color. The polygon is required to be defined by 4 points lying on the same plane. 
		/// If 3 points are all that is required the 4th one can be passed the same arbitrary value as one of the other points
		/// </summary>
		public static void DrawPoly(Ixtarex.Engine.Vector3 a, Ixtarex.Engine.Vector3 b, Ixtarex.Engine.Vector3 c, Ixtarex.Engine.Vector3 d, Ixtarex.Engine.Color color, bool filled, double duration = 0.0)
		{
			DrawPoly_private(a, b, c, d, color, filled, duration);
		}

	}
}
