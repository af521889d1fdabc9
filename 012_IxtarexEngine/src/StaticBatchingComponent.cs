namespace Ixtarex.Engine
{
	/// <summary>
	/// The world's static batching system (the native core batches the static meshes).
	/// </summary>
	public class StaticBatchingComponent : Component
	{
	}
}
