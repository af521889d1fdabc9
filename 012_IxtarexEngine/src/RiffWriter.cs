using System;
using System.IO;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Writes a RIFF file (such as a WAVE file): the "RIFF" block of the given form, holding blocks
	/// entered one inside another. Each block is written as its four-character id, its length and
	/// its data (padded to an even length); the length is set when the block is closed.
	/// </summary>
	public class RiffWriter : IDisposable
	{
		const uint RiffId = 0x46464952; // "RIFF"

		readonly Stream stream;
		readonly bool leaveOpen;
		readonly RiffWriter parent;
		readonly uint blockId;
		readonly BinaryWriter writer;
		readonly MemoryStream buffer;
		readonly long lengthPosition;
		long length;
		bool closed;

		/// <summary>
		/// Starts the file's RIFF block of the form formType (such as "WAVE").
		/// </summary>
		public RiffWriter(uint formType, Stream stream, bool leaveOpen = false)
			: this(null, RiffId, stream, leaveOpen, false)
		{
			Write(formType);
		}

		RiffWriter(RiffWriter parent, uint blockId, Stream stream, bool leaveOpen, bool buffered)
		{
			this.parent = parent;
			this.stream = stream;
			this.leaveOpen = leaveOpen;
			if (buffered)
				buffer = new MemoryStream();
			else
			{
				var header = new BinaryWriter(stream, System.Text.Encoding.ASCII, true);
				header.Write(blockId);
				lengthPosition = stream.Position;
				header.Write(0u);
				header.Flush();
			}
			writer = new BinaryWriter(buffered ? buffer : stream, System.Text.Encoding.ASCII, true);
			this.blockId = blockId;
		}

		/// <summary>
		/// Starts a block inside this one; close it before writing on here. A buffered block keeps
		/// its data until it is closed, so it needs no seeking in the stream.
		/// </summary>
		public RiffWriter EnterBlock(uint blockId, bool buffered = false)
		{
			return new RiffWriter(this, blockId, stream, true, buffered);
		}

		public void Write(ushort value)
		{
			writer.Write(value);
			length += sizeof(ushort);
		}

		public void Write(int value)
		{
			writer.Write(value);
			length += sizeof(int);
		}

		public void Write(uint value)
		{
			writer.Write(value);
			length += sizeof(uint);
		}

		public void Write(byte[] data, int index, int count)
		{
			writer.Write(data, index, count);
			length += count;
		}

		/// <summary>
		/// Sets the block's length, pads it to an even one, and counts it in the block around it.
		/// </summary>
		public void Close()
		{
			if (closed)
				return;
			closed = true;
			writer.Flush();
			var output = new BinaryWriter(stream, System.Text.Encoding.ASCII, true);
			if (buffer != null)
			{
				output.Write(blockId);
				output.Write((uint)length);
				output.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
			}
			else
			{
				long end = stream.Position;
				stream.Position = lengthPosition;
				output.Write((uint)length);
				stream.Position = end;
			}
			bool padded = (length & 1) != 0;
			if (padded)
				output.Write((byte)0);
			output.Flush();
			if (parent != null)
				parent.length += 8 + length + (padded ? 1 : 0);
			else if (!leaveOpen)
				stream.Dispose();
		}

		public void Dispose()
		{
			Close();
		}
	}
}
