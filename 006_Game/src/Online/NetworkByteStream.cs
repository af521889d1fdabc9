using Ixtarex.Engine;
using System;
using Newtonsoft.Json;
using System.IO;

namespace Game.Online
{
    public class  NetworkByteStream : IDisposable
    {
        /// <summary>
        /// Numbering starts at 1, so TYPE_UINT64 is 9; reordering members shifts every byte value.
        /// </summary>
        enum ETypeID : byte {
            TYPE_INT32 = 1,
            TYPE_UINT32,
            TYPE_BYTE,
            TYPE_FLOAT,
            TYPE_BYTE_ARRAY,
            TYPE_C_STRING,
            TYPE_BOOLEAN,
            TYPE_INT64,
            TYPE_UINT64
        };

        public MemoryStream Stream { get; }

        // Use this for writing data
        public NetworkByteStream()
        {
            Stream = new MemoryStream();
        }

        // Use this for reading data
        public NetworkByteStream(byte[] data, int length)
        {
            // Only the first length bytes are readable, and this stream cannot grow.
            Stream = new MemoryStream(data, 0, length);
        }

        /// <summary>
        /// Everything written so far (or the readable bytes of a read stream).
        /// </summary>
        public byte[] Buffer => Stream.ToArray();

        public void WriteLong(long value)
        {
        }

        /// <summary>
        /// Written as its type byte, the UTF-8 bytes and a closing zero (a C string).
        /// </summary>
        public void WriteString(string value)
        {
            Stream.WriteByte((byte)ETypeID.TYPE_C_STRING);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
            Stream.Write(bytes, 0, bytes.Length);
            Stream.WriteByte(0);
        }

        /// <summary>
        /// Reads a string that WriteString wrote; null when the next value is not a string or
        /// has no closing zero.
        /// </summary>
        public string ReadString()
        {
            if (Stream.ReadByte() != (int)ETypeID.TYPE_C_STRING)
            {
                return null;
            }

            using (MemoryStream bytes = new MemoryStream())
            {
                int next;
                while ((next = Stream.ReadByte()) > 0)
                {
                    bytes.WriteByte((byte)next);
                }

                return next == 0 ? System.Text.Encoding.UTF8.GetString(bytes.ToArray()) : null;
            }
        }

        public void Dispose()
        {
            Stream?.Dispose();
        }
    }

}
