/*
 * Lifecycle contract for pooled objects: Init, Take, Free, Recycle and Destroy calls, plus a
 * CanRecycle flag.
 */
namespace Ixtarex.Engine
{
	public interface IPoolable
	{
		void Init();
		void Take();
		void Free();
		bool CanRecycle {
			get;
		}
		void Recycle();
		void Destroy();
	}
}
