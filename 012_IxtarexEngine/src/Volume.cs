/*
 * A volume exposes its volume-to-world matrix through one method, which is marked so it is not
 * inlined.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	#region Volume

	public interface Volume
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		Matrix4 GetVolumeToWorld();
	}
	#endregion Volume

}
