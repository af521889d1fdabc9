using System.Collections.Generic;

namespace Ixtarex.Engine
{
	///  
	/// This interface lets you customize which meshes get static batched
	///  
	public interface IStaticBatchMeshProvider
	{
		///  
		/// Get the meshes having matrix animation
		///  
		IEnumerable<MeshComponent> GetMeshesHavingMatrixAnimation(GameObject go);
	}
}
