/*
 * Wraps a native engine file stream as a .NET Stream and forwards each member to it. The internal
 * constructor opens the native stream. The protected one leaves it unset, and then the Can* and
 * IsOpen checks report false.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
#pragma warning disable 1591

	/// <summary>
	/// A file of the engine's file system (data, save or cache location) as a Stream: every member
	/// forwards to the native stream, as TalrolinMemoryStream does for memory.
	/// </summary>
	public class TalrolinStream : Stream
	{
		/// <summary>
		/// This is null after the protected constructor and holds the native stream after the
		/// internal one.
		/// </summary>
		TalrolinStream_private mNativeStream;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected TalrolinStream()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal TalrolinStream(string relativePath, TalrolinStream_private.LocationType location, TalrolinStream_private.OpenMode mode)
		{
			mNativeStream = new TalrolinStream_private(relativePath, location, mode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// Disposing the stream with the null check also covers a stream that never opened.
			mNativeStream?.Dispose();
		}

		public bool IsOpen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream != null && mNativeStream.IsOpen; }
		}

		public override bool CanRead
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream != null && mNativeStream.CanRead; }
		}

		public override bool CanSeek
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream != null && mNativeStream.CanSeek; }
		}

		public override bool CanWrite
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream != null && mNativeStream.CanWrite; }
		}

		public override long Length
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream.Length; }
		}

		public override long Position
		{
			// The native stream works with int positions, so the long is cast down to an int when
			// it is set.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mNativeStream.Position; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { mNativeStream.Position = (int)value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Flush()
		{
			mNativeStream.Flush();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetLength(long value)
		{
			mNativeStream.SetLength((int)value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int Read(byte[] buffer, int offset, int count)
		{
			unsafe
			{
				// Pinning keeps the array from moving while native code writes into it. A null or
				// empty buffer gives a null pointer. The offset is passed separately rather than
				// added to the pointer.
				fixed (byte* p_buffer = buffer)
				{
					return mNativeStream.Read((IntPtr)p_buffer, offset, count);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Write(byte[] buffer, int offset, int count)
		{
			unsafe
			{
				fixed (byte* p_buffer = buffer)
				{
					mNativeStream.Write((IntPtr)p_buffer, offset, count);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override long Seek(long offset, SeekOrigin origin)
		{
			// The SeekOrigin value passes through as its int (Begin 0, Current 1, End 2), and the
			// offset is narrowed to int.
			return mNativeStream.Seek((int)offset, (int)origin);
		}
	}

#pragma warning restore 1591
}
