using System.Collections.Generic;
using System.Diagnostics;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The scene whose level is loaded: the world (Root), and the objects of its previous level,
	/// which are destroyed once the new level is built if they were taken out of the tree and are
	/// still alive.
	/// </summary>
	public static class Scene
	{
		private static List<GameObject> roots = new List<GameObject>();
		private static readonly Stopwatch clock = Stopwatch.StartNew();

		public static World Root { get; set; }

		/// <summary>
		/// The world's time in seconds: its constant frames so far, so it stands while the world is
		/// paused; 0 with no world.
		/// </summary>
		public static float Time { get { return Root == null ? 0f : Root.TotalConstantFrames * (float)Root.ConstantDeltaTime; } }

		/// <summary>
		/// Seconds since the scene clock was first read, paused or not.
		/// </summary>
		public static float RealTime { get { return (float)clock.Elapsed.TotalSeconds; } }

		/// <summary>
		/// The world's level scene is loaded next: the world becomes the scene's root and its
		/// present level objects are the roots to clear.
		/// </summary>
		public static void LoadLevelScene(World world)
		{
			Root = world;
			roots = world?.Root != null ? new List<GameObject>(world.Root.Children) : new List<GameObject>();
		}

		/// <summary>
		/// Destroys the previous level's objects that are out of the tree and not yet destroyed.
		/// </summary>
		public static void DestroyRoots()
		{
			foreach (var root in roots)
			{
				if (root.Parent == null && !root.Destroyed)
					root.Destroy();
			}
			roots.Clear();
		}
	}
}
