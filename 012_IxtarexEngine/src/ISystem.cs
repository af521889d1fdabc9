/*
 * Lifecycle contract for a system: a creation call, an update call taking a double delta, and a
 * destruction call.
 */
namespace Ixtarex.Engine
{
	public interface ISystem
	{
		void OnCreate();
		void OnUpdate(double dt);
		void OnDestroy();
	}
}
