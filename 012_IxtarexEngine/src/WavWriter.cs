/*
 * Writes a wave stream through RiffWriter. The constructor opens the outer block, WriteHeader adds
 * the format block, and each WriteSampleData call adds its own data block. WriteHeader must come
 * first, which headerWritten enforces, and Close closes and drops the RiffWriter.
 */
using System;
using System.IO;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public class WavWriter : IDisposable
	{
		public Stream BaseStream { get; }

		public enum AudioFormat { PCM = 1, Float = 3 }

		private RiffWriter writer;
		private bool headerWritten = false;

		public WavWriter(Stream stream, bool leaveOpen = false)
		{
			BaseStream = stream;
			writer = new RiffWriter(0x45564157, stream, leaveOpen);
		}

		public void Dispose()
		{
			Close();
		}

		public void Close()
		{
			// After Close, writer is null, so a later WriteHeader throws NullReferenceException.
			if(writer != null)
			{
				writer.Close();
				writer = null;
			}

			headerWritten = false;
		}

		public void WriteHeader(
			AudioFormat format = AudioFormat.PCM, int channelCount = 2, int sampleBitCount = 16, int sampleRate = 44100)
		{
			using(RiffWriter fmt = writer.EnterBlock(0x20746D66, true))
			{
				// Bytes per frame, computed with integer division: 2 channels of 16 bits give 4,
				// and the byte rate written next is 44100 × 4 = 176400.
				int blockAlign = channelCount * (sampleBitCount / 8);

				fmt.Write((ushort)format);
				fmt.Write((ushort)channelCount);
				fmt.Write(sampleRate);
				fmt.Write(sampleRate * blockAlign);
				fmt.Write((ushort)blockAlign);
				fmt.Write((ushort)sampleBitCount);
			}

			headerWritten = true;
		}

		public void WriteSampleData(byte[] sampleData)
		{
			WriteSampleData(sampleData, 0, sampleData.Length);
		}

		public void WriteSampleData(byte[] sampleData, int startIndex, int size)
		{
			if(!headerWritten)
			{
				throw new InvalidOperationException("WriteHeader() must be called before WriteSampleData()");
			}

			using(RiffWriter data = writer.EnterBlock(0x61746164))
			{
				data.Write(sampleData, startIndex, size);
			}
		}
	}
}
