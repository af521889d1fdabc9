using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// T is constrained to struct; the work is delegated to the base DoSetVertices.
	/// </summary>
	public class MeshPart<T> : MeshPart where T : struct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetVertices(T[] vertices, MeshVertexOptions options = MeshVertexOptions.None)
		{
			this.DoSetVertices(vertices, options);
		}
	}
}
