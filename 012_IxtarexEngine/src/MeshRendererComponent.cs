/*
 * Keeps a native renderer node in step with a managed set of mesh components and a material.
 * Changes set one of two pending flags, and Update acts on them. It rebuilds the native mesh list
 * if the meshes changed, and it pushes the material handle (or zero) if the material changed. It
 * then runs the native update and clears both flags. Meshes without a native node are watched
 * until they get one, then until they are destroyed, when they are removed. ConstructNative
 * creates the node and replays the current meshes and material into it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	[ComponentAttribute("Graphics/Mesh Renderer", true)]
	public class MeshRendererComponent : SceneNodeComponent, IFastAccess
	{
		/// <summary>
		/// Write-only trigger: true records the change and runs Update at once; false does nothing,
		/// so it never clears a pending flag.
		/// </summary>
		private bool MeshesDirty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value)
				{
					this.meshesChanged = true;
					this.Update();
				}
			}
		}

		private bool MaterialDirty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value)
				{
					this.materialChanged = true;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Null throws ArgumentNullException. A repeated add changes neither the set nor the mesh's
		/// renderers. The native update runs now only if the mesh already has a node; otherwise
		/// meshesChanged stays set for a later Update.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddMesh(MeshComponent mesh)
		{
			if (mesh == null)
			{
				throw new ArgumentNullException("mesh");
			}
			// Meshes on this renderer's own node get no handlers. Others get SceneNodeBound while
			// unbound, or Destroying once bound, so they leave the set when destroyed.
			if (mesh.SceneNode != base.SceneNode)
			{
				if (mesh.SceneNode == IntPtr.Zero)
				{
					mesh.SceneNodeBound += this.Mesh_SceneNodeBound;
				}
				else
				{
					mesh.Destroying += this.Mesh_Destroying;
				}
			}
			if (this.meshes.Add(mesh))
			{
				mesh.renderers.Add(this);
				this.meshesChanged = true;
				if (mesh.SceneNode != IntPtr.Zero)
				{
					this.Update();
				}
			}
		}

		/// <summary>
		/// Switches the mesh from waiting for its node to being watched for destruction, and
		/// refreshes the native list now that the mesh can be added.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Mesh_SceneNodeBound(object sender, EventArgs e)
		{
			MeshComponent meshComponent = sender as MeshComponent;
			meshComponent.SceneNodeBound -= this.Mesh_SceneNodeBound;
			meshComponent.Destroying += this.Mesh_Destroying;
			this.MeshesDirty = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Mesh_Destroying(Component c)
		{
			MeshComponent mesh = c as MeshComponent;
			this.RemoveMesh(mesh);
		}

		/// <summary>
		/// A mesh not in the set is ignored; otherwise the back-reference is dropped and the native
		/// list refreshed at once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveMesh(MeshComponent mesh)
		{
			if (this.meshes.Remove(mesh))
			{
				mesh.renderers.Remove(this);
				this.MeshesDirty = true;
			}
		}

		/// <summary>
		/// Unhooks both handlers and the back-reference from every non-null mesh, then empties both
		/// lists and runs Update on the empty set. An already empty set skips all of this,
		/// including the update.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearMeshes()
		{
			if (this.meshes.Count > 0)
			{
				foreach (MeshComponent meshComponent in this.meshes)
				{
					if (meshComponent != null)
					{
						meshComponent.SceneNodeBound -= this.Mesh_SceneNodeBound;
						meshComponent.Destroying -= this.Mesh_Destroying;
						meshComponent.renderers.Remove(this);
					}
				}
				this.ClearMeshes_private();
				this.meshes.Clear();
				this.MeshesDirty = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateMeshList()
		{
			if (this.meshes != null)
			{
				// The native list is rebuilt from scratch, and left empty once the last mesh is
				// removed; only active, enabled meshes with a native node are added again.
				this.ClearMeshes_private();
				foreach (MeshComponent meshComponent in this.meshes)
				{
					if (meshComponent != null && meshComponent.SceneNode != IntPtr.Zero && meshComponent.Active)
					{
						this.AddMesh_private(meshComponent.SceneNode);
					}
				}
			}
		}

		/// <summary>
		/// Each part runs only if its flag is set, but the native update runs on every call, even
		/// with neither flag set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update()
		{
			if (this.meshesChanged)
			{
				this.UpdateMeshList();
			}
			if (this.materialChanged)
			{
				if (this.material != null)
				{
					this.Material_private = this.material.Handle;
				}
				else
				{
					this.Material_private = IntPtr.Zero;
				}
			}
			this.Update_private();
			this.materialChanged = false;
			this.meshesChanged = false;
		}

		/// <summary>
		/// Detaches every mesh before the base teardown runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			this.ClearMeshes();
			base.OnDestroy();
		}

		/// <summary>
		/// Acts only when the render info has a camera. A consumed visibility change rebuilds the
		/// mesh list. A replacement material on the camera re-sends this renderer's own material.
		/// Both go through the dirty setters, which call Update at once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnBeforeRender(RenderInfo renderInfo)
		{
			if (renderInfo.Camera != null)
			{
				this.MeshesDirty = renderInfo.ConsumeState(SceneNodeDirtyState.VisibilityMask, SceneNodeDirtyState.Visibility);
				this.MaterialDirty = renderInfo.Camera.ReplacementMaterial.material != null;
			}
		}

		/// <summary>
		/// The camera the renderer draws for.
		/// </summary>
		[TemplateIgnore(true)]
		public CameraComponent Camera { get; set; }

		/// <summary>
		/// Clips what the renderer's camera draws to between the lower and upper borders (screen
		/// coordinates), widened by the overflow; the camera hands the borders, the offset and the
		/// projection on to its materials as their scissor.
		/// </summary>
		public void ApplyClipping(Matrix4 projection, float upperBorder, float lowerBorder, float overflow, float offset)
		{
			if (Camera == null)
				return;
			// The scissor spans the full x range -1 to 1 and clips only y; e.g. lower 0.2, upper
			// 0.8, overflow 0.1 give y from 0.1 to 0.9.
			if (Camera.RenderTarget != null)
				Camera.RenderTarget.Scissor = new AxisBox2(new Vector2(-1f, lowerBorder - overflow), new Vector2(1f, upperBorder + overflow));
			// Set even without a render target; Scissor packs upper, lower, overflow and offset in
			// that order.
			Camera.RuntimeUniforms["ScissorProjection"] = projection;
			Camera.RuntimeUniforms["Scissor"] = new Vector4(upperBorder, lowerBorder, overflow, offset);
		}

		/// <summary>
		/// Assigning the held value does nothing. A different one, null included, runs Update at
		/// once, and for null that sends a zero handle.
		/// </summary>
		[TemplateIgnore(true)]
		public Material Material
		{
			get { return this.material; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (this.material != value)
				{
					this.material = value;
					this.MaterialDirty = true;
				}
			}
		}

		/// <summary>
		/// Nothing happens once destroyed; an existing node is reused and the current meshes and
		/// material are replayed into it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void ConstructNative()
		{
			if (!base.Destroyed)
			{
				if (base.SceneNode == IntPtr.Zero)
				{
					base.SceneNode = MeshRendererComponent.MeshRendererComponent_Construct();
				}
				// Adds every mesh that has a node; unlike UpdateMeshList, Active is not checked
				// here.
				foreach (MeshComponent meshComponent in this.meshes)
				{
					if (meshComponent != null && meshComponent.SceneNode != IntPtr.Zero)
					{
						this.AddMesh_private(meshComponent.SceneNode);
					}
				}
				if (this.material != null)
				{
					this.Material_private = this.material.Handle;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Update_private()
		{
			MeshRendererComponent.MeshRendererComponent_Update_private(base.SceneNode);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void AddMesh_private(IntPtr mesh)
		{
			MeshRendererComponent.MeshRendererComponent_AddMesh_private(base.SceneNode, mesh);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ClearMeshes_private()
		{
			MeshRendererComponent.MeshRendererComponent_ClearMeshes_private(base.SceneNode);
		}

		/// <summary>
		/// Write-only: forwards a material handle to the native node; Update sends zero when there
		/// is no material.
		/// </summary>
		protected IntPtr Material_private
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				MeshRendererComponent.MeshRendererComponent_SetMaterial_private(base.SceneNode, value);
			}
		}

		/// <summary>
		/// Token 0 is the material entry of __FastAccessMap and goes through the Material setter;
		/// other tokens are ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			case 0:
				this.Material = (Material)value;
				break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr MeshRendererComponent_Construct();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MeshRendererComponent_Update_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MeshRendererComponent_AddMesh_private(IntPtr self, IntPtr mesh);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MeshRendererComponent_ClearMeshes_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr MeshRendererComponent_GetMaterial_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MeshRendererComponent_SetMaterial_private(IntPtr self, IntPtr material);

		private bool meshesChanged;

		private bool materialChanged;

		/// <summary>
		/// A set, so adding a mesh twice leaves one entry.
		/// </summary>
		private HashSet<MeshComponent> meshes = new HashSet<MeshComponent>();

		private Material material;

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{
				new FastTokenKey("material", "Ixtarex.Engine.Material"),
				0
			}
		};
	}
}
