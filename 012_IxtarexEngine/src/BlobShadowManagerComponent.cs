/*
 * Draws blob shadows for every BlobShadowComponent as flat quads in one dynamic mesh, each quad
 * facing up. Update runs in the editor and at run time. It grows the quad capacity by doubling and
 * rebuilds the shared index pattern when the capacity changes. It then refills the mesh from the
 * scene camera's position, and OnBeforeRender refills it again from the rendering camera.
 * UpdateMesh drops shadows that are too far away or inactive, drops each remaining shadow onto the
 * NavMesh when a downward raycast hits, and fades it with distance. The static EnableBlobShadows
 * switch empties every manager's mesh while it is off.
 */
using System.Diagnostics;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Color = Ixtarex.Engine.Color;
using Mathf = Ixtarex.Engine.MathEx;
using Vector2 = Ixtarex.Engine.Vector2;
using Vector3 = Ixtarex.Engine.Vector3;

namespace Ixtarex.Engine
{
	[Component("Graphics/Lighting/Blob Shadow Manager", true)]
	public partial class BlobShadowManagerComponent : MeshComponent
	{
		#region public fields

		/// <summary>
		/// Static and shared by all managers; while it is false, globalActive zeroes the vertex and
		/// index counts on every call.
		/// </summary>
		public static bool EnableBlobShadows = true;
		
		#endregion

		#region private fields

		bool navMeshInitialized;
		INavMesh navMesh;

		/// <summary>
		/// The fade starts from this distance; shadows at or beyond MaxDistance are not drawn.
		/// </summary>
		float minDistance = 100f;

		[Radius]
		public float MinDistance
		{
			get => this.minDistance;
			set => this.minDistance = value;
		}

		float maxDistance = 110f;

		[Radius]
		public float MaxDistance
		{
			get => this.maxDistance;
			set => this.maxDistance = value;
		}

		/// <summary>
		/// The capacity the indices array was last built for; starting at 0 makes the first Update
		/// rebuild it.
		/// </summary>
		private int previousCapacity = 0;
		private Material material;
		private int[] indices;

		#endregion

		#region overrides        

		[FastMethod]
		protected override void OnCreate()
		{
			this.Capacity = 64;
			this.UsageMode = VertexUsageMode.Dynamic;
			this.material = new Material("Blob Shadow")
			{
				DrawOrderGroup = 0x1000,
				DepthComparison = Material.DepthTestMode.LessOrEqual,
				IsTwoSided = true,
				IsTranslucent = false,
				IsLit = false,
				BlendMode = BlendingMode.PremultipliedAlpha,

				Pass =
				{
					Shaders =
					{
						Vertex = "Engine/Graphics/Color_Vertex",
						Fragment = "Engine/Graphics/Color_Fragment"
					},

					Uniforms =
					{
						{ "gTexture", RenderPass.UniformType.Sampler2D, SamplerStateTemplate.LinearClamp }
					}
				}
			};

			// Six indices per quad form triangles (0,1,2) and (0,2,3) over its four vertices; e.g.
			// quad 2 uses vertices 8..11, so indices 12..17 are 8,9,10,8,10,11.
			this.indices = new int[this.Capacity * 6];
			for (var i = 0; i < this.Capacity; ++i)
			{
				var offset = 4 * i;
				var index = 6 * i;

				this.indices[index + 0] = (ushort)(offset + 0);
				this.indices[index + 1] = (ushort)(offset + 1);
				this.indices[index + 2] = (ushort)(offset + 2);
				this.indices[index + 3] = (ushort)(offset + 0);
				this.indices[index + 4] = (ushort)(offset + 2);
				this.indices[index + 5] = (ushort)(offset + 3);
			}

			AABB = new AABB(Vector3.Zero, new Vector3(100.0f));
		}

		[FastMethod]
		protected override void OnDestroy()
		{
			if (this.navMeshInitialized)
			{
				this.navMeshInitialized = false;
				this.navMesh = null;
			}
		}

		/// <summary>
		/// Returns false and empties the mesh counts when shadows are globally disabled, so every
		/// caller returns at once.
		/// </summary>
		bool globalActive()
		{
			if (!EnableBlobShadows)
			{
				this.VertexCount = 0;
				this.IndexCount = 0;
				return false;
			}
			return true;
		}

		[FastMethod]
		public override void OnBeforeRender(RenderInfo renderInfo)
		{
			if (!globalActive())
				return;
			// Without a NavMesh the material is disabled and the mesh is not rebuilt.
			this.material.IsEnabled = this.NavMesh != null;
			if (this.NavMesh == null)
				return;
			this.UpdateMesh(renderInfo.Camera.WorldPosition);
		}

		[FastMethod]
		public override void OnRender(RenderInfo renderInfo)
		{
			if (!globalActive())
				return;
			if (this.NavMesh != null)
				base.OnRender(renderInfo);
		}

		[FastMethod]
		public override void OnEditorUpdate()
		{
			Update();
		}

		[FastMethod]
		public override void OnUpdate()
		{
			Update();
		}

		void Update()
		{
			if (!globalActive())
				return;

			// Capacity is kept at least 64 and only grows here: when the shadow count passes it,
			// it doubles, e.g. 65 shadows turn 64 into 128.
			this.capacity = Mathf.Max(64, this.capacity);
			var count = 0;
			this.ForEach<BlobShadowComponent>((shadow) =>
			{
				if (this.capacity >= ++count)
					return;

				this.capacity *= 2;
			});

			// The index array is regenerated only when the capacity differs from the last build.
			if (this.capacity != this.previousCapacity)
			{
				this.previousCapacity = this.capacity;

				this.indices = new int[this.capacity * 6];
				for (var i = 0; i < this.capacity; ++i)
				{
					var offset = 4 * i;
					var index = 6 * i;

					this.indices[index + 0] = (ushort)(offset + 0);
					this.indices[index + 1] = (ushort)(offset + 1);
					this.indices[index + 2] = (ushort)(offset + 2);
					this.indices[index + 3] = (ushort)(offset + 0);
					this.indices[index + 4] = (ushort)(offset + 2);
					this.indices[index + 5] = (ushort)(offset + 3);
				}
			}

			// Uses whichever CameraComponent Scene.GetComponent returns; with no camera or no
			// NavMesh, the mesh keeps its contents.
			if (this.NavMesh != null && this.GameObject.Scene.GetComponent<CameraComponent>() is CameraComponent camera)
				UpdateMesh(camera.WorldPosition);
		}

		#endregion

		#region private methods

		void UpdateMesh(Vector3 cameraPosition)
		{
			Debug.Assert(this.NavMesh != null);
			// Every call rebuilds the quads from empty buffers.
			ClearShadows();
			var minDistance = this.MinDistance;
			var maxDistance = this.MaxDistance;
			// The bounds extent is twice MaxDistance times 100, e.g. 110 gives 22000.
			AABB = new AABB(Vector3.Zero, new Vector3((maxDistance + maxDistance) * 100.0f));
			this.material.IsEnabled = this.NavMesh != null;
			
			// The squared bounds are compared with squared distances, which avoids a square root
			// per shadow.
			var minDistanceSqr = minDistance * minDistance;
			var maxDistanceSqr = maxDistance * maxDistance;

			this.ForEach<BlobShadowComponent>((shadow) =>
			{
				// use squared distance to reduce computation
				var cameraDistanceSqr = (cameraPosition - shadow.GameObject.Node.WorldPosition).LengthSqr;
				// Shadows at or beyond MaxDistance of the camera are skipped. The distance test
				// runs before the active check.
				if (cameraDistanceSqr >= maxDistanceSqr)
					return;

				if (!shadow.IsActive)
					return;

				var position = shadow.Node.WorldPosition;
				// Casts 2 units down from 1 unit above the shadow; on a hit the quad sits at the
				// hit point, otherwise at the object's position.
				if (this.NavMesh.RaycastQuery(position + 1.0f, Vector3.Down, 2.0f, 2.0f, out var point, out _))
					position = point;
				// Lifts the quad slightly above the surface it rests on.
				position.Y += 0.05f;
				// The quad's half-size is Radius/2, e.g. Radius 1 gives corners 0.5 from the
				// centre; opacity is reduced by Remap01 of the squared distance between the
				// squared bounds, then clamped to 0..1.
				AddShadow(position, shadow.Focus * shadow.Radius * 0.5f,
					shadow.Radius * 0.5f,
					Mathf.Clamp01(shadow.Opacity - Mathf.Remap01(cameraDistanceSqr, minDistanceSqr,
						maxDistance * maxDistance)));
			});
		}

		void AddShadow(Vector3 position, float innerRadius, float radius, float opacity)
		{
			if (this.modified)
			{
				this.vertices.Clear();
				this.normals.Clear();
				this.textureCoords.Clear();
				this.modified = false;
			}

			// Colour is white, with alpha set to the square of the opacity, e.g. 0.5 gives 0.25.
			var icolor = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1),
				Mathf.Pow(Mathf.Clamp01(opacity), 2.0f)).ToRgba32();

			var normal = new Vector3(0.0f, 1.0f, 0.0f);
			// Corners are placed at ±radius on X and Z, ordered (-r,-r), (-r,r), (r,r), (r,-r) to
			// match the index pattern; every texture coordinate is zero.
			var uv1 = new Vector2(-radius, -radius);
			var uv2 = new Vector2(radius, radius);
			var uvd = Vector2.Zero;

			var index = this.vertices.Count;
			this.vertices.Add(position + new Vector3(uv1.X, 0, uv1.Y));
			this.normals.Add(normal);
			this.textureCoords.Add(uvd);
            this.colors.Add(icolor);

            this.vertices.Add(position + new Vector3(uv1.X, 0, uv2.Y));
            this.normals.Add(normal);
            this.textureCoords.Add(uvd);
            this.colors.Add(icolor);

            this.vertices.Add(position + new Vector3(uv2.X, 0, uv2.Y));
            this.normals.Add(normal);
            this.textureCoords.Add(uvd);
            this.colors.Add(icolor);

            this.vertices.Add(position + new Vector3(uv2.X, 0, uv1.Y));
            this.normals.Add(normal);
            this.textureCoords.Add(uvd);
            this.colors.Add(icolor);
        }

        void ClearShadows()
        {
            // Empties all four vertex streams and clears the modified flag.
            this.vertices.Clear();
            this.normals.Clear();
            this.textureCoords.Clear();
            this.colors.Clear();
            this.modified = false;
        }

        #endregion
    }
}
