using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Ties a wrapper to the native resource it holds: whether the wrapper owns the native memory
	/// (it was given the destructor that frees it), until the wrapper lets the resource go.
	/// </summary>
	public sealed class ResourceHandle : IDisposable
	{
		private INativeReference owner;
		private Action<IntPtr> destruct;

		private ResourceHandle(INativeReference owner, Action<IntPtr> destruct)
		{
			this.owner = owner;
			this.destruct = destruct;
		}

		public static ResourceHandle Create(INativeReference owner, Action<IntPtr> destruct)
		{
			return new ResourceHandle(owner, destruct);
		}

		/// <summary>
		/// True while the handle holds its owner and the destructor of the owner's native memory.
		/// </summary>
		public bool IsMemOwn()
		{
			return owner != null && destruct != null;
		}

		public void Dispose()
		{
			owner = null;
			destruct = null;
		}
	}
}
