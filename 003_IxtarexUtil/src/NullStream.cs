/*
 * A stream with no content: writes are discarded, reads return nothing and Length stays 0.
 * Position can still be set directly, or moved by Seek, to any value.
 */
using System.Runtime.CompilerServices;
using System.IO;

namespace Ixtarex.Util
{
	public class NullStream : Stream
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Flush()
		{}
		
		public override bool CanRead
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return true; }
		}

		public override bool CanSeek
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return true; }
		}

		public override bool CanWrite
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return true; }
		}

		public override long Length
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 0; }
		}

		/// <summary>
		/// A plain counter that is never checked against Length, so it can go past the end or below
		/// zero.
		/// </summary>
		public override long Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _position;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_position = value;
			}
		}

		/// <summary>
		/// The bytes are dropped and Position does not advance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Write(byte[] buffer, int offset, int count)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetLength(long value)
		{
		}

		/// <summary>
		/// There is nothing to read: always 0 bytes, the end of the stream.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			return 0;
		}

		/// <summary>
		/// Example: from position 10, Seek(5, Current) gives 15, and Seek(-3, End) gives -3, since
		/// Length is 0. Any other origin, Begin included, sets the offset directly.
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			switch (origin)
			{
				case SeekOrigin.Current:
					_position += offset;
					break;
				case SeekOrigin.End:
					_position = Length + offset;
					break;
				default:
					_position = offset;
					break;
			}
			return _position;
		}

		private long _position;
    }
}
