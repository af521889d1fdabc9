/*
 * Navigation mesh contract with an Initialize call and an IsInitialized flag.
 */
namespace Ixtarex.Engine
{
	public interface INavMesh
	{
		bool IsInitialized { get; }
		void Initialize();
	}
}
