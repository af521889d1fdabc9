/*
 * Owns a native node-binder object made for the component's game object and mirrors its bindings
 * as managed game objects. Each native binding becomes a new game object named after it. That
 * object holds the anchors its paths find under the saved parent, with their weights. A binding
 * that finds no anchor is destroyed at once. The list is rebuilt on start and when the parent
 * changes, and torn down on stop. Disposal and destruction release the native object and run the
 * Disposing callbacks once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	[ComponentAttribute("Graphics/Node Binder", true)]
	public class NodeBinderComponent : Component, IDisposable, INativeReference, IFastAccess
	{
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Creates the native object on first access if OnCreate has not done so.
				if (this.self == IntPtr.Zero)
				{
					this.self = NodeBinderComponent.NodeBinderComponent_Construct(base.GameObject.Self);
				}
				return this.self;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			base.OnCreate();
			if (this.self == IntPtr.Zero)
			{
				this.self = NodeBinderComponent.NodeBinderComponent_Construct(base.GameObject.Self);
			}
		}

		/// <summary>
		/// Skips the build when the game object has no native pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			if (base.GameObject.Self != IntPtr.Zero)
			{
				this.UpdateBindings();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnRender(RenderInfo renderInfo)
		{
			// Rebuilds only when the parent differs from the one last recorded, and records it
			// after the rebuild.
			if (!(this.savedParent == base.gameObject.Parent))
			{
				this.UpdateBindings();
				this.savedParent = base.gameObject.Parent;
			}
		}

		/// <summary>
		/// Destroys every binding's game object front to back and drops the list; a later call
		/// finds null and skips.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			if (!(this.bindings == null))
			{
				while (this.bindings.Count > 0)
				{
					NodeBinderComponent.NodeBinding nodeBinding = this.bindings[0];
					if (nodeBinding.Node != null)
					{
						nodeBinding.Node.Destroy();
					}
					this.bindings.RemoveAt(0);
				}
				this.bindings = null;
			}
			base.OnStop();
		}

		/// <summary>
		/// Runs the Disposing callbacks through CloseHandle, then destructs the native object if
		/// one exists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			this.CloseHandle();
			if (this.self != IntPtr.Zero)
			{
				NodeBinderComponent.NodeBinderComponent_Destruct(this.self);
			}
		}

		/// <summary>
		/// Discards the old bindings as OnStop does, makes sure the native object exists, then asks
		/// it for each binding's name and path entries.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateBindings()
		{
			// Disabled while rebuilding and enabled at the end, whatever the state was before.
			base.Enabled = false;
			if (this.bindings != null)
			{
				while (this.bindings.Count > 0)
				{
					NodeBinderComponent.NodeBinding nodeBinding = this.bindings[0];
					if (nodeBinding.Node != null)
					{
						nodeBinding.Node.Destroy();
					}
					this.bindings.RemoveAt(0);
				}
				this.bindings = null;
			}
			if (this.self == IntPtr.Zero)
			{
				this.self = NodeBinderComponent.NodeBinderComponent_Construct(base.GameObject.Self);
			}
			// If construction still yields zero, the list stays null.
			if (this.self != IntPtr.Zero)
			{
				int nodeBindingCount = NodeBinderComponent.NodeBinderComponent_GetNumberOfNodeBindings_private(this.self);
				this.bindings = new List<NodeBinderComponent.NodeBinding>();
				for (int i = 0; i < nodeBindingCount; i++)
				{
					NodeBinderComponent.NodeBinding item = default(NodeBinderComponent.NodeBinding);
					// Node names are "NodeBinding_" followed by the native binding name.
					item.Node = new GameObject("NodeBinding_" + Marshal.PtrToStringAuto(NodeBinderComponent.NodeBinderComponent_GetNodeBindingName_private(this.self, i)));
					item.Bindings = new List<NodeBinderComponent.BindingData>();
					int bindingDataCount = NodeBinderComponent.NodeBinderComponent_GetNumberOfBindingData_private(this.self, i);
					for (int j = 0; j < bindingDataCount; j++)
					{
						string url = Marshal.PtrToStringAuto(NodeBinderComponent.NodeBinderComponent_GetBindingDataURL_private(this.self, i, j));
						// Paths are looked up only under savedParent; with none recorded, no
						// anchor is found and every binding is dropped.
						if (this.savedParent != null)
						{
							GameObject gameObject = this.savedParent.Find(url, false);
							if (gameObject != null)
							{
								item.Bindings.Add(new NodeBinderComponent.BindingData
								{
									Anchor = gameObject,
									Weight = NodeBinderComponent.NodeBinderComponent_GetBindingDataWeight_private(this.self, i, j)
								});
							}
						}
					}
					// A binding with no anchor is not kept, and its new game object is destroyed.
					if (item.Bindings.Count > 0)
					{
						this.bindings.Add(item);
					}
					else
					{
						item.Node.Destroy();
					}
				}
			}
			base.Enabled = true;
		}

		/// <summary>
		/// Events from the component's own game object are ignored; any other sender becomes the
		/// saved parent before the rebuild, so paths are searched under it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnGameObjectChanged(object sender, EventArgs e)
		{
			GameObject gameObject = sender as GameObject;
			if (gameObject != base.gameObject)
			{
				this.savedParent = gameObject;
				this.UpdateBindings();
			}
		}

		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.onDisposing = (Action)Delegate.Combine(this.onDisposing, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.onDisposing = (Action)Delegate.Remove(this.onDisposing, value);
			}
		}

		/// <summary>
		/// Adopts an existing native pointer instead of constructing one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			this.self = _self;
			this.autoDestroy = autoDestroy;
		}

		/// <summary>
		/// Sets disposed first and detaches the delegate before invoking it, so the callbacks run
		/// at most once even if one of them disposes again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			if (!this.disposed)
			{
				this.disposed = true;
				if (this.onDisposing != null)
				{
					Action action = this.onDisposing;
					this.onDisposing = null;
					action();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			this.Dispose();
		}

		/// <summary>
		/// Only the first call acts: it destructs the native object, runs the Disposing callbacks
		/// and suppresses finalization.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (!this.disposed)
			{
				this.Dispose2(true);
				this.CloseHandle();
				GC.SuppressFinalize(this);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			IntPtr ptr = this.self;
			if (ptr != IntPtr.Zero)
			{
				NodeBinderComponent.NodeBinderComponent_Destruct(ptr);
			}
		}

		/// <summary>
		/// Replaces self with a new native object for the given game object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(IntPtr gameObject)
		{
			this.self = NodeBinderComponent.NodeBinderComponent_Construct(gameObject);
		}

		/// <summary>
		/// No fast-access properties; the map below is empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void NodeBinderComponent_Destruct(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr NodeBinderComponent_Construct(IntPtr gameObject);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int NodeBinderComponent_GetNumberOfNodeBindings_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr NodeBinderComponent_GetNodeBindingName_private(IntPtr self, int index);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int NodeBinderComponent_GetNumberOfBindingData_private(IntPtr self, int index);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr NodeBinderComponent_GetBindingDataURL_private(IntPtr self, int bindingIndex, int dataIndex);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr NodeBinderComponent_GetBindingDataTag_private(IntPtr self, int bindingIndex, int dataIndex);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float NodeBinderComponent_GetBindingDataWeight_private(IntPtr self, int bindingIndex, int dataIndex);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool NodeBinderComponent_GetBindingDataActive_private(IntPtr self, int bindingIndex, int dataIndex);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NodeBinderComponent()
		{
		}

		/// <summary>
		/// Null until the first rebuild and after OnStop.
		/// </summary>
		private List<NodeBinderComponent.NodeBinding> bindings;

		/// <summary>
		/// Parent used for path lookups and for change detection in OnRender.
		/// </summary>
		private GameObject savedParent;

		[TemplateIgnore(true)]
		private IntPtr self = IntPtr.Zero;

		private Action onDisposing;

		private bool autoDestroy = true;

		private bool disposed;

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();

		/// <summary>
		/// One kept binding: its created game object and the anchors found for it.
		/// </summary>
		private struct NodeBinding
		{
			public GameObject Node;

			public List<NodeBinderComponent.BindingData> Bindings;
		}

		private struct BindingData
		{
			public GameObject Anchor;

			public float Weight;
		}
	}
}
