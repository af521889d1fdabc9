/*
 * Wraps a native COLLADA database, with the same owner-destroys-once disposal pattern as the other
 * native wrappers. Scene nodes are read through ReadNodes. It lends one static 4096-entry buffer
 * to a native call under a lock, then copies out only the entries the call reports, so callers
 * never hold the shared buffer. Children reads the root's children lazily and GetNodeChildren
 * reads any node's children eagerly. ReleaseScene is static and forwards a scene pointer that is
 * not tied to any instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class ColladaDatabase : INativeReference, IDisposable
	{
		protected event Action Disposing;

		[TemplateIgnore(true)]
		private IntPtr self;

		private bool autoDestroy;

		private bool disposed;

		public const string RootUID = "$default";

		private IntPtr handle;

		private string sourceName;

		private static ThreadLocal<SceneNodeUID[]> nodeHandles;

		/// <summary>
		/// Passed to native calls as the maximum entry count; ReadNodes also clamps the reported
		/// count to it.
		/// </summary>
		private const int workBufferSize = 4096;

		/// <summary>
		/// Shared by every instance and thread; ReadNodes locks on it, so any other code touching
		/// it must take the same lock.
		/// </summary>
		private static readonly ColladaDatabaseNode[] workBuffer;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ColladaDatabase_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_GetRootChildren_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int ColladaDatabase_GetRootChildren_private(IntPtr db, IntPtr children, int max);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_GetNodeChildren_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int ColladaDatabase_GetNodeChildren_private(IntPtr node, IntPtr children, int max);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_GetSceneNodeUIDs_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int ColladaDatabase_GetSceneNodeUIDs_private(IntPtr sceneNode, IntPtr nodeUIDs, int max);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_GetComponentSceneNode_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr ColladaDatabase_GetComponentSceneNode_private(IntPtr parent);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_ConstructScene_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr ColladaDatabase_ConstructScene_private(IntPtr database, IntPtr world);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_ReleaseScene_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ColladaDatabase_ReleaseScene_private(IntPtr scene);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_ConstructAnimator_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr ColladaDatabase_ConstructAnimator_private(IntPtr database);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_ConstructAnimationPackage_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr ColladaDatabase_ConstructAnimationPackage_private(IntPtr database);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_GetMaterial_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr ColladaDatabase_GetMaterial_private(IntPtr database, IntPtr uid);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_CreateMaterial_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr ColladaDatabase_CreateMaterial_private(IntPtr db, IntPtr material);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_PreloadShaders_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ColladaDatabase_PreloadShaders_private(IntPtr db);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_GetAnimationClipCount_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int ColladaDatabase_GetAnimationClipCount_private(IntPtr db);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ColladaDatabase_GetAnimationClip_private")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr ColladaDatabase_GetAnimationClip_private(IntPtr db, int index);

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return self;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			handle = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Zero check makes a second close a no-op; Disposing handlers run while the native
			// database still exists.
			if (self != IntPtr.Zero)
			{
				disposed = true;
				Disposing?.Invoke();
				ColladaDatabase_Destruct(self);
				self = IntPtr.Zero;
				handle = IntPtr.Zero;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Does nothing when autoDestroy is false, leaving the native database to its owner.
			if (!disposed && autoDestroy)
			{
				Dispose2(true);
				GC.SuppressFinalize(this);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			CloseHandle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ColladaDatabase(string fileName, ColladaFactory factory = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void ReleaseScene_private(IntPtr scene)
		{
			ColladaDatabase_ReleaseScene_private(scene);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void PreloadShaders_private(IntPtr db)
		{
			ColladaDatabase_PreloadShaders_private(db);
		}

		public IEnumerable<ColladaDatabaseNode> Children
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Being an iterator, this does not call native code until enumeration starts and
				// calls it again for each new enumeration, using self as it is at that moment.
				foreach (var node in ReadNodes((children, max) => ColladaDatabase_GetRootChildren_private(self, children, max)))
					yield return node;
			}
		}

		/// <summary>
		/// The children of a scene node of any database.
		/// </summary>
		internal static IEnumerable<ColladaDatabaseNode> GetNodeChildren(IntPtr node)
		{
			// Unlike Children, the native read happens at the time of this call, because ReadNodes
			// returns a finished array.
			return ReadNodes((children, max) => ColladaDatabase_GetNodeChildren_private(node, children, max));
		}

		/// <summary>
		/// Lets the native side fill the shared work buffer, then copies out the nodes it wrote, so
		/// the buffer is free again before anyone enumerates them.
		/// </summary>
		private static unsafe ColladaDatabaseNode[] ReadNodes(Func<IntPtr, int, int> read)
		{
			// Serializes all callers so one caller's copy cannot pick up entries written by
			// another's native call.
			lock (workBuffer)
			{
				int count;
				// Pinning keeps the GC from moving the array while native code writes through the
				// pointer.
				fixed (ColladaDatabaseNode* buffer = workBuffer)
					count = read((IntPtr)buffer, workBufferSize);

				// Clamps the reported count into 0..4096: a count of -1 gives an empty array, and
				// 5000 gives 4096 entries.
				var nodes = new ColladaDatabaseNode[Math.Max(0, Math.Min(count, workBufferSize))];
				Array.Copy(workBuffer, nodes, nodes.Length);
				return nodes;
			}
		}

		public IntPtr Handle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Returns self, which InitSelf and CloseHandle keep equal to the handle field.
				return self;
			}
		}

		public string SourceName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return sourceName;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ReleaseScene(IntPtr scene)
		{
			ReleaseScene_private(scene);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PreloadShaders(string source)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ColladaDatabase()
		{
			// The static constructor runs before any member is used, so workBuffer is never null
			// when ReadNodes locks on it.
			workBuffer = new ColladaDatabaseNode[workBufferSize];
			nodeHandles = new ThreadLocal<SceneNodeUID[]>(() => new SceneNodeUID[workBufferSize]);
		}
	}
}
