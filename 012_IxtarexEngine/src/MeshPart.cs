/*
 * Lets a mesh part's vertices be set either with a vertex type fixed when the part is built (the
 * generic class) or with a type chosen per call; both routes end in the same SetVertices of the
 * base part.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A part of a MeshComponent whose vertex type is known only when its vertices are set.
	/// </summary>
	public class MeshPart : MeshComponent.MeshPartInternal
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal MeshPart(MeshComponent meshComponent, int partIndex, Type vertexType = null) : base(meshComponent, partIndex, vertexType)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void DoSetVertices<T>(T[] vertices, MeshVertexOptions options) where T : struct
		{
			this.SetVertices(vertices, options);
		}
	}

	public class MeshPart<T> : MeshPart where T : struct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal MeshPart(MeshComponent meshComponent, int partIndex) : base(meshComponent, partIndex, typeof(T))
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVertices(T[] vertices, MeshVertexOptions options = MeshVertexOptions.None)
		{
			this.DoSetVertices(vertices, options);
		}
	}
}
