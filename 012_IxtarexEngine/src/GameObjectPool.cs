using System.Collections.Generic;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Game objects made from one template and kept for reuse in a world, growing by Increment up
	/// to MaxSize. Each frame the world updates it (objects destroyed elsewhere leave it); a
	/// stopped pool destroys what it keeps.
	/// </summary>
	public class GameObjectPool
	{
		private readonly Stack<GameObject> free = new Stack<GameObject>();

		public int totalSize;

		public GameObjectPool(World world, TObject template, int increment, int maxSize)
		{
			this.World = world;
			this.Template = template;
			this.Increment = increment;
			this.MaxSize = maxSize;
		}

		/// <summary>
		/// A pool named poolName of objects made from the template at templateName, in the running
		/// world (the scene root), with no size limit.
		/// </summary>
		public GameObjectPool(string templateName, string poolName)
		{
			this.World = Scene.Root;
			this.TemplateName = templateName;
			this.Name = poolName;
			this.MaxSize = int.MaxValue;
		}

		/// <summary>
		/// A pool of objects made from the template in the world, one at a time, with no size
		/// limit.
		/// </summary>
		public GameObjectPool(TObject template, World world) : this(world, template, 1, int.MaxValue)
		{
		}

		public World World { get; }

		public TObject Template { get; }

		public int Increment { get; }

		public int MaxSize { get; set; }

		public bool Destroyed { get; private set; }

		public string TemplateName { get; }

		public string Name { get; }

		/// <summary>
		/// How many objects the pool is meant to hold from the start.
		/// </summary>
		public int InitialSize { get; set; }

		/// <summary>
		/// Whether the pool is there to have its objects made ahead of use.
		/// </summary>
		public bool IsForPreloading { get; set; }

		/// <summary>
		/// Makes one object from the pool's template ahead of use and keeps it; returns it.
		/// </summary>
		public GameObject PrePush()
		{
			var go = this.Template != null
				? this.World.CreateAsync(this.Template, this.Name ?? "NoName").Result
				: this.World.CreateAsync(this.TemplateName, this.Name ?? "NoName").Result;
			go.Pool = this;
			this.free.Push(go);
			this.totalSize++;
			return go;
		}

		/// <summary>
		/// Takes an object made by this pool back, to be kept for reuse.
		/// </summary>
		public void Return(GameObject go)
		{
			this.free.Push(go);
		}

		/// <summary>
		/// Drops the kept objects that were destroyed since the last update.
		/// </summary>
		public void Update()
		{
			if (this.Destroyed)
				return;
			var alive = new List<GameObject>(this.free);
			alive.RemoveAll(go => go.Destroyed);
			this.totalSize -= this.free.Count - alive.Count;
			this.free.Clear();
			for (int i = alive.Count - 1; i >= 0; i--)
				this.free.Push(alive[i]);
		}

		public void Stop()
		{
			while (this.free.Count > 0)
			{
				var go = this.free.Pop();
				if (!go.Destroyed)
					go.Destroy();
			}
			this.totalSize = 0;
			this.Destroyed = true;
		}

		/// <summary>
		/// Stops the pool: the objects it keeps are destroyed.
		/// </summary>
		public void Dispose()
		{
			Stop();
		}
	}
}
