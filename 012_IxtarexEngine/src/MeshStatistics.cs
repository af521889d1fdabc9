/*
 * A plain record of vertex and index buffer sizes in bytes, the vertex stride, and native buffer
 * handles.
 */
using System;

namespace Ixtarex.Engine
{
	public struct MeshStatistics
	{
		public uint VertexSizeInBytes;
		public uint VertexStride;
		public IntPtr VertexHandle;
		public uint IndexSizeInBytes;
		public IntPtr IndexHandle;
	}
}
