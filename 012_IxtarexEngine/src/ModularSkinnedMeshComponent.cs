/*
 * Drives a native modular skinned mesh that combines the native nodes of several mesh components
 * and binds them to a skeleton game object. The module list goes to native code as a temporary
 * unmanaged array of node pointers. Single modules can also be swapped by id, after which the
 * module's renderers refresh. CommitModules rebuilds the native buffer and raises ModulesChanged.
 * The skeleton is attached when set or on activation, and detached on deactivation, each only
 * while a native node exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	[KeepInHeadlessMode(false)]
	[ComponentAttribute("Graphics/Geometry/Modular Skinned Mesh", false)]
	public class ModularSkinnedMeshComponent : MeshComponent, IFastAccess
	{
		[Category("Modular Skinned Mesh")]
		public List<MeshComponent> Modules
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Null and the list already held are ignored. An empty list clears the native
				// modules; otherwise the node pointers are copied into unmanaged memory for one
				// native call.
				if (this.modules != value && value != null)
				{
					this.modules = value;
					if (value != null && value.Count != 0)
					{
						// One pointer-sized slot per module: three modules in a 64-bit process
						// take 24 bytes, at offsets 0, 8 and 16.
						IntPtr intPtr = Marshal.AllocHGlobal(IntPtr.Size * value.Count);
						for (int i = 0; i < value.Count; i++)
						{
							MeshComponent meshComponent = this.modules[i];
							// A null entry is written as a zero pointer, as is a module whose node
							// is still zero.
							Marshal.WriteIntPtr(intPtr + i * IntPtr.Size, (meshComponent != null) ? meshComponent.SceneNode : IntPtr.Zero);
						}
						this.SetModules_private(intPtr, value.Count);
						// The block lives only for the duration of the native call.
						Marshal.FreeHGlobal(intPtr);
					}
					else
					{
						this.ClearModules_private();
					}
				}
			}
		}

		/// <summary>
		/// Sends one module's node (zero for null) to slot moduleId, then calls Update on every
		/// renderer that uses the module.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetModule(int moduleId, MeshComponent module)
		{
			IntPtr meshSceneNode;
			if (module != null)
			{
				meshSceneNode = module.SceneNode;
			}
			else
			{
				meshSceneNode = IntPtr.Zero;
			}
			this.SetModule_private(moduleId, meshSceneNode);
			if (module != null && module.Renderers != null)
			{
				// Iterates over a copy, so the loop is unaffected if Renderers changes while the
				// renderers update.
				foreach (MeshRendererComponent meshRendererComponent in new List<MeshRendererComponent>(module.Renderers))
				{
					if (meshRendererComponent != null)
					{
						meshRendererComponent.Update();
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the native buffer and raises ModulesChanged, which SetModule does not do by
		/// itself.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CommitModules()
		{
			this.Update();
		}

		/// <summary>
		/// Refreshes the native buffer from the modules set so far and tells the listeners that
		/// the modules changed.
		/// </summary>
		private void Update()
		{
			// Without a node only the event is raised.
			if (base.SceneNode != IntPtr.Zero)
				ModularSkinnedMeshComponent.ModularSkinnedMeshComponent_ForceUpdateBuffer(base.SceneNode);
			this.modulesChanged?.Invoke(this, EventArgs.Empty);
		}

		[Category("Modular Skinned Mesh")]
		public GameObject Skeleton
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Setting null only stores it, because AttachSkeleton does nothing for a null
				// skeleton.
				if (this.skeleton != value)
				{
					this.skeleton = value;
					this.AttachSkeleton();
				}
			}
		}

		/// <summary>
		/// Re-attaches a stored skeleton, since OnDeactivate detaches it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnActivate()
		{
			if (this.skeleton != null && !base.Destroyed)
			{
				this.AttachSkeleton();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnDeactivate()
		{
			// Attaching a zero pointer detaches the skeleton; this is skipped once destroyed or
			// without a node.
			if (!(base.Destroyed || base.SceneNode == IntPtr.Zero))
			{
				this.Attach_private(IntPtr.Zero);
			}
		}

		/// <summary>
		/// Native teardown runs only if a node was created.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			if (base.SceneNode != IntPtr.Zero)
			{
				this.OnDestroy_private();
			}
			base.OnDestroy();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AttachSkeleton()
		{
			if (this.skeleton != null && !base.Destroyed && base.SceneNode != IntPtr.Zero)
			{
				this.Attach_private(this.skeleton.Self);
			}
		}

		public event EventHandler ModulesChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.modulesChanged = (EventHandler)Delegate.Combine(this.modulesChanged, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.modulesChanged = (EventHandler)Delegate.Remove(this.modulesChanged, value);
			}
		}

		/// <summary>
		/// Creates the node only if there is none, rebuilds its buffer, then replays the stored
		/// modules.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void ConstructNative()
		{
			if (!base.Destroyed)
			{
				if (base.SceneNode == IntPtr.Zero)
				{
					base.SceneNode = ModularSkinnedMeshComponent.ModularSkinnedMeshComponent_Construct();
				}
				ModularSkinnedMeshComponent.ModularSkinnedMeshComponent_ForceUpdateBuffer(base.SceneNode);
				// The field is cleared first so the setter's same-list check does not skip the
				// replay; a null list is ignored by the setter and stays null.
				List<MeshComponent> list = this.modules;
				this.modules = null;
				this.Modules = list;
			}
		}

		/// <summary>
		/// Unlike the private Update, this neither checks for a node nor raises the event.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ForceUpdateBuffer()
		{
			ModularSkinnedMeshComponent.ModularSkinnedMeshComponent_ForceUpdateBuffer(base.SceneNode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetModule_private(int moduleId, IntPtr meshSceneNode)
		{
			ModularSkinnedMeshComponent.ModularSkinnedMeshComponent_SetModule_private(base.SceneNode, moduleId, meshSceneNode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetModules_private(IntPtr meshSceneNodes, int meshSceneNodesCount)
		{
			ModularSkinnedMeshComponent.ModularSkinnedMeshComponent_SetModules_private(base.SceneNode, meshSceneNodes, meshSceneNodesCount);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ClearModules_private()
		{
			ModularSkinnedMeshComponent.ModularSkinnedMeshComponent_ClearModules_private(base.SceneNode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Attach_private(IntPtr skeletonGameObject)
		{
			ModularSkinnedMeshComponent.ModularSkinnedMeshComponent_Attach_private(base.SceneNode, skeletonGameObject);
		}

		/// <summary>
		/// Attaches the skeleton for one module id only, through a separate native entry point.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Attach_private(int moduleId, IntPtr skeletonGameObject)
		{
			ModularSkinnedMeshComponent.ModularSkinnedMeshComponent_Attach_private0(base.SceneNode, moduleId, skeletonGameObject);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnDestroy_private()
		{
			ModularSkinnedMeshComponent.ModularSkinnedMeshComponent_OnDestroy_private(base.SceneNode);
		}

		/// <summary>
		/// Token 1 is the modules entry of __FastAccessMap; other tokens are ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			case 1:
				this.Modules = (List<MeshComponent>)value;
				break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModularSkinnedMeshComponent()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ModularSkinnedMeshComponent(IntPtr sceneNode, IEnumerable<MeshComponent> modules, GameObject skeleton)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr ModularSkinnedMeshComponent_Construct();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ModularSkinnedMeshComponent_ForceUpdateBuffer(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ModularSkinnedMeshComponent_SetModule_private(IntPtr self, int moduleId, IntPtr meshSceneNode);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ModularSkinnedMeshComponent_SetModules_private(IntPtr self, IntPtr meshSceneNodes, int meshSceneNodesCount);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ModularSkinnedMeshComponent_ClearModules_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ModularSkinnedMeshComponent_Attach_private(IntPtr self, IntPtr skeletonGameObject);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ModularSkinnedMeshComponent_Attach_private0(IntPtr self, int moduleId, IntPtr skeletonGameObject);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void ModularSkinnedMeshComponent_OnDestroy_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr ModularSkinnedMeshComponent_AddToGameObject_private(IntPtr gameObject);

		/// <summary>
		/// Last list given to Modules; SetModule does not change it.
		/// </summary>
		private List<MeshComponent> modules;

		private GameObject skeleton;

		private EventHandler modulesChanged;

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{
				new FastTokenKey("modules", "System.Collections.Generic.List`1[Ixtarex.Engine.MeshComponent]"),
				1
			}
		};
	}
}
