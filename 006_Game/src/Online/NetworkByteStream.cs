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

        public void WriteLong(long value)
        {
        }

        public void WriteString(string value)
        {
            
        }

        public void Dispose()
        {
            Stream?.Dispose();
        }
    }

}
