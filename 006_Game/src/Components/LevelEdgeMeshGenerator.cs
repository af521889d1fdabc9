/*
 * Builds edge meshes, filled shape meshes and quad colliders from the level's SVG and
 * conveyor-belt paths. Handlers hooked in OnCreate load materials and textures when the level
 * logic raises LevelLoaded, and turn on edge darkening on StartLevel. OnStart collects the part
 * objects under the parent and hooks transform events on the first edge object, so at least one
 * edge object must exist by then. OnActivate builds meshes before colliders, because collider
 * attachment walks the edge and shape lists that mesh generation fills and finds each part by its
 * shape's name.
 */
#define UNITY_ENGINE
#define UNITY_5_6_OR_NEWER
#define UNITY_5_3_OR_NEWER
#define UNITY_5_4_OR_NEWER
#define UNITY_5
#define UNITY_IPHONE
#define UNITY_2018_2
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Game.Utils.Triangulator;
using JetBrains.Annotations;
using Rect2D = Ixtarex.Engine.Rect;
using Debug = Ixtarex.Engine.DeviceLogger;

namespace Game.Components
{
	public class LevelEdgeMeshGenerator : Component
	{
		#region Fields

		private const string generatedMeshName = "GeneratedMesh";
		
		private const float levelEdgeZ = 1f;
		private const float shapeZ = -3f;

		/// <summary>
		/// Created in LoadMaterial from the edge material asset, with the fog values set and
		/// boardEdgeShader loaded into it.
		/// </summary>
		private Material edgeMeshMaterial;
		/// <summary>
		/// Given to conveyor-belt shape meshes, while stencilShapeMeshMaterial on the next line
		/// goes to every other shape.
		/// </summary>
		private Material shapeMeshMaterial;
		private Material stencilShapeMeshMaterial;
	
		private Texture edgeTexture;
		
		private Texture bgTexture;
		
		private string meshMaterialFile;
		private string edgeTextureFile;
		private string bgTextureFile;

		private string boardEdgeShader;

		
		/// <summary>
		/// Stroke width passed to GetStrokeRects, so it sets how thick each collider quad is; the
		/// editor range is 0.5 to 4.
		/// </summary>
		private float edgeWidth;
		private int smoothPasses;
		#endregion


		#region Properties
		

		[Range(0.5f, 4.0f)]
		public float EdgeWidth { set { edgeWidth = value; } }
		
		[FileName("Material", "*.bdae")]
		public string MeshMaterialFile { set { meshMaterialFile = value; } }
		[FileName("Texture path", "*.png;*.tga")]
		public string EdgeTextureFile { set { edgeTextureFile = value; } }

		[FileName("Texture path", "*.png;*.tga")]
		public string BgTextureFile { set { bgTextureFile = value; } }
		
		public int SmoothPasses { set { smoothPasses = value; } }
		/// <summary>
		/// When true, which is the OnCreate default, GenerateCollider moves points where
		/// neighbouring stroke normals cross before it builds the rects.
		/// </summary>
		public bool FixIntersectingNormals { set; private get; }
		/// <summary>
		/// Chooses the normal that offsets the far point in FindAndCorrectIntersectingSegments: the
		/// far point's own normal when true, the current point's normal when false.
		/// </summary>
		public bool UsingThreeIntersection { set; private get; }
		
		[TemplateIgnore(true)]
		private List<GameObject> LevelShapeObjects { get; set; }
		
		[TemplateIgnore(true)]
		private List<GameObject> LevelEdgeObjects { get; set; }

		/// <summary>
		/// Game objects under the parent that hold an SvgComponent or a ConveyorBeltComponent. The
		/// list is rebuilt in OnStart, and shape colliders look up their parts here by name.
		/// </summary>
		public List<GameObject> LevelPartObjects { get; private set; }
		
		/// <summary>
		/// Parts plus dotted lines, joined in OnStart; SaveMeshes appends each generated edge
		/// object.
		/// </summary>
		public List<GameObject> DarkenableObjects { get; private set; }
		
		public List<GameObject> DottedLines { get; private set; }

		/// <summary>
		/// The logic of the level the edges belong to, which tells when the level has loaded.
		/// </summary>
		private Game.Scripts.GameLogic LoadedData => Find.First<Game.Scripts.GameLogic>();

		#endregion
		#region System Methods
		protected override void OnCreate()
		{
			// Both loaders run on the same event. GenerateMeshes hands whatever shapeMeshMaterial
			// and stencilShapeMeshMaterial hold at that moment to the renderers.
			AddHandler(LoadedData, "LevelLoaded", LoadMaterial);
			AddHandler(LoadedData, "LevelLoaded", LoadTexture);
			AddHandler(LoadedData, "StartLevel", EnableLevelobjectsDarkening);
			
			// Defaults are five smoothing passes, intersecting normals corrected, and the far
			// point offset by the current point's normal.
			SmoothPasses = 5;
			UsingThreeIntersection = false;
			FixIntersectingNormals = true;

			// The lists start empty so that the Count checks in the callbacks, and the Add calls
			// in AddConveyorBeltLines, work before any generation has run.
			this.LevelEdgeObjects = new List<GameObject>();
			
			this.LevelShapeObjects = new List<GameObject>();
			
			this.LevelPartObjects = new List<GameObject>();
			this.DarkenableObjects = new List<GameObject>();
			this.DottedLines = new List<GameObject>();
		}

		protected override void OnDestroy()
		{
			// Removes the handlers using the same event names and delegates as OnCreate, so each
			// one matches its registration.
			RemoveHandler(LoadedData, "LevelLoaded", LoadMaterial);
			RemoveHandler(LoadedData, "LevelLoaded", LoadTexture);
			RemoveHandler(LoadedData, "StartLevel", EnableLevelobjectsDarkening);
		}
		
		public override void OnStart()
		{
			// Searches the whole subtree of the parent rather than this object, so the level's
			// parts beside the generator are found.
			LevelPartObjects = transform.parent.GameObject.GetComponentsInChildren<SvgComponent>(true).Select(c => c.GameObject)
				.Concat(transform.parent.GameObject.GetComponentsInChildren<ConveyorBeltComponent>(true).Select(c => c.GameObject)).ToList();

			// Concat builds a new list, so dotted lines added to DottedLines after this point do
			// not reach DarkenableObjects.
			DarkenableObjects = LevelPartObjects.Concat(DottedLines).ToList();
			
			// Any move, rotation or scale of the first edge object regenerates colliders through
			// LevelEdgeMeshGenerator_PropertyChanged. First throws if no edge object exists yet.
			AddHandler(LevelEdgeObjects.First().Transform, "positionChanged", LevelEdgeMeshGenerator_PropertyChanged);
			AddHandler(LevelEdgeObjects.First().Transform, "rotationChanged", LevelEdgeMeshGenerator_PropertyChanged);
			AddHandler(LevelEdgeObjects.First().Transform, "scaleChanged", LevelEdgeMeshGenerator_PropertyChanged);
		}

		public override void OnActivate()
		{
			// Runs on every activation, and each run creates new game objects and adds components
			// again.
			GenerateMeshesAndColliders();
		}

		public override void OnDeactivate()
		{
		}
		#endregion
	
		#region Methods
		private void GenerateMeshesAndColliders()
		{
			// Meshes come first: GenerateMeshes fills LevelEdgeObjects and LevelShapeObjects,
			// which the lines below tag and extend.
			GenerateMeshes();
			GenerateColliders();
			LevelEdgeObjects.ForEach(x => x.AddComponent<EdgeColliderTag>());
			LevelEdgeObjects.ForEach(x => x.Tags.Add(Constants.Tags.LevelEdge));
			// Each shape is named with "_mesh_shape" after its part's name. Removing that
			// 11-character suffix turns "Wall_mesh_shape" into "Wall", and the part with that name
			// gets a MeshCollider2D. First throws if no part matches.
			LevelShapeObjects.ForEach(x => LevelPartObjects.First(svg => svg.Name == x.Name.Remove(x.Name.Length - "_mesh_shape".Length)).AddComponent<MeshCollider2D>());
			LevelShapeObjects.ForEach(x => x.AddComponent<RenderArea2D>());
		}

		private void GenerateColliders()
		{
			// Reads the components on this generator's own object, not the part objects that
			// GenerateMeshes uses.
			var allSvg = GetComponents<SvgComponent>().Concat(GetComponents<ConveyorBeltComponent>()).ToList();
			AddConveyorBeltLines(allSvg);
			GenerateColliders(allSvg);
		}

		private void GenerateMeshes()
		{
			// The list holds the distinct, non-null SvgComponent and ConveyorBeltComponent
			// lookups of the part objects.
			var allSvg = LevelPartObjects.Select(transform => GameObject.GetFirstComponentOnDescendants<SvgComponent>(transform)).Concat(LevelPartObjects.Select(transform => GameObject.GetFirstComponentOnDescendants<ConveyorBeltComponent>(transform))).Where(svg => svg != null).Distinct().ToList();
			AddConveyorBeltLines(allSvg);
			GenerateMeshes(allSvg);
		}

		private void AddConveyorBeltLines(IEnumerable<SvgComponent> svgs)
		{
			var conveyorBelts = svgs.Where(svg => svg is ConveyorBeltComponent);
			foreach (var conveyor in conveyorBelts)
			{
				for (var i = 0; i < 4; ++i)
				{
					var dottedLine = conveyor.GameObject.AddComponent<DottedLine>();
					dottedLine.ConveyorBelt = (ConveyorBeltComponent) conveyor;
					dottedLine.ShowInReversedOrder = i > 1;
					dottedLine.DirectionOffset = i % 2 == 1 ? 0.25f : 0.75f;
					DottedLines.Add(dottedLine.EdgeObject);
				}
			}
		}
		
		private void GenerateColliders(IEnumerable<SvgComponent> allSvg)
		{
			foreach (var svg in allSvg)
			{
				Debug.Log("[Level Collider] Generating collider for " + svg.GameObject.Name);
				// Uses the same MeshHelper.GetPoints call as the mesh path, so colliders and
				// meshes start from the same outline.
				var points = MeshHelper.GetPoints(svg);

				GenerateCollider(svg, points);
				
				Debug.Log("[Level Collider] Generated collider for " + svg.GameObject.Name);
			}
		}
		
		private void GenerateMeshes(IEnumerable<SvgComponent> allSvg)
		{
			var edgeObjects = new List<GameObject>();
			var shapeObjects = new List<GameObject>();

			foreach (var svg in allSvg)
			{
				Debug.Log("[Level Mesh Gen] Generating mesh for " + svg.GameObject.Name);

				bool isConveyor = svg is ConveyorBeltComponent;
				var points = MeshHelper.GetPoints(svg);
				// Each returned element carries X and Y and becomes one vertex of the triangle
				// list below, three vertices per triangle.
				var indices = Triangulator.Tessellate(points);
				var gameObject = new GameObject(isConveyor ? svg.Name + "_ConveyorBelt" : svg.Name + "_Edge");

				// The new component matches the source's kind and receives its ControlPoints and
				// pathPoints before GenerateMesh builds the edge.
				var component = isConveyor ? gameObject.AddComponent<ConveyorBeltComponent>() : gameObject.AddComponent<SvgComponent>();
				component.ControlPoints = svg.ControlPoints;
				component.pathPoints = svg.pathPoints;

				component.GenerateMesh();
				edgeObjects.Add(gameObject);

				var pointsList = new List<Ixtarex.Engine.Vector2>();
				var texcoordsList = new List<Ixtarex.Engine.Vector2>();

				foreach (var p in indices)
				{
					pointsList.Add(new Ixtarex.Engine.Vector2(p.X, p.Y));
					// Texture coordinates equal the positions, so the texture maps in the shape's
					// own units.
					texcoordsList.Add(new Ixtarex.Engine.Vector2(p.X, p.Y));
				}

				var shapeGameObject = new GameObject(svg.Name + "_mesh_shape");
				var shapeMeshComponent = shapeGameObject.AddComponent<MeshComponent>();

				// "triangle_list" tells the mesh to read every three points as one triangle.
				shapeMeshComponent.InitializeAsLinesOrTriangles("triangle_list", pointsList, texcoordsList);
				shapeMeshComponent.GenerateMesh();

				var shapeMeshRenderer = shapeGameObject.AddComponent<MeshRenderer>();
				// The material is null if LoadMaterial has not run yet or failed to load the
				// asset.
				shapeMeshRenderer.Material = isConveyor ? shapeMeshMaterial : stencilShapeMeshMaterial;
				shapeMeshRenderer.CastShadows = false;
				shapeMeshRenderer.ReceiveShadows = false;

				shapeGameObject.LocalPosition = Ixtarex.Engine.Vector3.Zero;
				shapeGameObject.LocalRotation = Quaternion.Identity;
				
				shapeObjects.Add(shapeGameObject);

				Debug.Log("[Level Mesh Gen] Generated mesh for " + svg.GameObject.Name);
			}

			// The lists are stored only after the loop ends, so an exception partway through
			// leaves the previous lists in place.
			SaveMeshes(edgeObjects, shapeObjects);
		}
		
		private void SaveMeshes(List<GameObject> edgeObjects, List<GameObject> shapeObjects)
		{
			// Replaces both lists, so edge and shape objects from an earlier run are no longer
			// tracked. DarkenableObjects is appended to, not replaced.
			LevelEdgeObjects = edgeObjects;
			LevelShapeObjects = shapeObjects;
			edgeObjects.ForEach(x => DarkenableObjects.Add(x));
		}
		

		/// <summary>
		/// Creates one QuadCollider2D per stroke rect, each on its own new object tagged LevelEdge.
		/// Category and mask are both Category1, and the corners are wound TopLeft, TopRight,
		/// BottomRight, BottomLeft.
		/// </summary>
		private void GenerateCollider(SvgComponent svg, List<Vector2> points)
		{
			// Normals are computed before the correction, which moves points in place but leaves
			// the normals as they were.
			var normals = MeshHelper.GetNormals(points);
			if(FixIntersectingNormals)
				FindAndCorrectIntersectingSegments(points, normals);
			var rects = MeshHelper.GetStrokeRects(points.ToArray(), normals.ToArray(), edgeWidth);
			
			for (int i = 0; i < rects.Length; ++i)
			{
				var rect = rects [i];

				var gameObject = new GameObject(svg.Name + "_Collider");
				gameObject.Tags.Add(Constants.Tags.LevelEdge);

				var collider = gameObject.AddComponent<QuadCollider2D>();
				collider.Category = Collider2D.CategoryFlag.Category1;
				collider.Mask = Collider2D.CategoryFlag.Category1;
				collider.Vertex0 = rect.TopLeft;
				collider.Vertex1 = rect.TopRight;
				collider.Vertex2 = rect.BottomRight;
				collider.Vertex3 = rect.BottomLeft;
				collider.IsTrigger = false;
			}
		}

		/// <summary>
		/// For each point i, walks forward (wrapping around) to the first point at least 1 unit
		/// away. It then intersects the line from i to that point's normal-offset position with the
		/// line from the previous point to i's offset, and moves i to the meeting point if the
		/// lines meet. With the default passes of 1 and three recorded points, the closing loop
		/// calls itself with 0, -1 and -2, and none of those calls recurses further.
		/// </summary>
		private void FindAndCorrectIntersectingSegments(List<Vector2> points, List<Vector2> normals, int passes = 1)
		{
			var getConsecutiveIntersections = new Dictionary<int, List<int>> ();

			for (var i = 0; i < points.Count; i++) {
				// The modulo wraps the index after the last point back to 0.
				var counter = (i + 1) % points.Count;
				var consecutiveArray = getConsecutiveIntersections.ContainsKey (i) ? getConsecutiveIntersections[i] : new List<int>();

				// Skips points closer than 1 unit. If every other point is that close, counter
				// comes back to i and the point is left where it is.
				while (counter != i && Vector2.Distance (points [i], points [counter]) < 1f)
				{
					counter++;
					counter %= points.Count;
				}
								
				if(counter != i) {
					// When i is 0, the previous index wraps to the last point.
					var intersectionData = Vector2.Intersection(points[i], points[counter] + (UsingThreeIntersection ? normals[counter] : normals[i]),
						points[(i - 1) >= 0 ? (i - 1) : (points.Count - 1)], points[i] + normals[i]);

					if(intersectionData.Intersects == true) {
						points[i] = intersectionData.Point;
						getConsecutiveIntersections[i] = consecutiveArray;
						getConsecutiveIntersections[i].Add (i);
						
						if(!getConsecutiveIntersections.ContainsKey (counter))
							getConsecutiveIntersections[counter] = new List<int>();
					}
				}
			}

			if (passes > 0)
				foreach (var lists in getConsecutiveIntersections) {
					FindAndCorrectIntersectingSegments(points, normals, --passes);
				}
		}
		#endregion

		#region Callbacks
		/// <summary>
		/// Regenerates colliders only for "*" or "InvisibleGeometry" changes, and only once meshes
		/// exist. Each call adds a new set of collider objects, and unlike the parameterless
		/// GenerateColliders it adds no dotted lines.
		/// </summary>
		[UsedImplicitly]
		private void Svg_PropertyChanged(Component sender, string propertyName)
		{
			if(LevelEdgeObjects.Count == 0)
				return;
			
			if(propertyName != "*" && propertyName != "InvisibleGeometry")
				return;
			
			var allSvg = GetComponents<SvgComponent>().ToList();
			GenerateColliders(allSvg);
		}
		
		[UsedImplicitly]
		private void LevelEdgeMeshGenerator_PropertyChanged(Component sender, string propertyName)
		{
			// A Count of 0 means SaveMeshes has not run yet, so there are no meshes to follow.
			if (LevelEdgeObjects.Count == 0)
				return;
			
			var allSvg = GetComponents<SvgComponent>().ToList();
			GenerateColliders(allSvg);
		}
		
		/// <summary>
		/// Replaces meshMaterialFile with the constant path. Each failed load logs an error and
		/// leaves its field as it was.
		/// </summary>
		private void LoadMaterial() {
            this.meshMaterialFile = Constants.Paths.LevelMaterialShapeEdge;
				
            var materialAsset = Resource.Load(this.meshMaterialFile) as Material;
            if (materialAsset != null) {
                this.edgeMeshMaterial = new Material(materialAsset);
                // Setting the fog near and far distances to float.MaxValue with a zero colour
                // keeps fog from reaching any visible distance.
                this.edgeMeshMaterial.Set("fog_near", float.MaxValue);
                this.edgeMeshMaterial.Set("fog_far", float.MaxValue);
                this.edgeMeshMaterial.Set("fog_color", new Vector4(0, 0, 0, 0));
            
                this.edgeMeshMaterial.LoadShader(boardEdgeShader);
            }
            else {
                Debug.LogError("Failed loaded LevelEdgeMeshMaterial : " + this.meshMaterialFile);
            }
			
            var shapeMaterialAsset = Resource.Load(Constants.Paths.LevelMaterialShape) as Material;
            if (shapeMaterialAsset != null) {
                this.shapeMeshMaterial = new Material(shapeMaterialAsset);
            }
            else {
                Debug.LogError("Failed loaded LevelMeshMaterial : " + Constants.Paths.LevelMaterialShape);
            }
			
			var stencilShapeMaterialAsset = Resource.Load(Constants.Paths.LevelMaterialStencilShape) as Material;
			if (stencilShapeMaterialAsset != null) {
				this.stencilShapeMeshMaterial = new Material(stencilShapeMaterialAsset);
			}
			else {
				Debug.LogError("Failed loaded LevelMeshMaterial : " + Constants.Paths.LevelMaterialStencilShape);
			}
        }

		/// <summary>
		/// Both paths come from constants and replace any value set through EdgeTextureFile or
		/// BgTextureFile. A missing texture logs an error and leaves its field unchanged.
		/// </summary>
		private void LoadTexture()
		{
			this.edgeTextureFile = Constants.Paths.LevelTextureEdge;
			
			var texture = Resource.Load(this.edgeTextureFile) as Texture;
			if (texture != null) {
				this.edgeTexture = texture;
			}
			else {
				Debug.LogError("Failed loaded LevelEdgeMeshTexture : " + this.edgeTextureFile);
			}

			this.bgTextureFile = Constants.Paths.LevelTextureBackground;
			
			var bgTexture = Resource.Load(this.bgTextureFile) as Texture;
			if (bgTexture != null) {
				this.bgTexture = bgTexture;
			}
			else {
				Debug.LogError("Failed loaded LevelBgMeshTexture : " + this.bgTextureFile);
			}
		}
		#endregion

        /// <summary>
        /// Enables fades on edge objects only. Part fades are untouched here, though
        /// DisableLevelObjectsDarkening also turns those off.
        /// </summary>
        public void EnableLevelobjectsDarkening()
        {
			LevelEdgeObjects.ForEach(x => x.GetComponents<MaterialFade>().ForEach(c => c.Enabled = true));
        }

        public void DisableLevelObjectsDarkening() {
	        LevelEdgeObjects.ForEach(x => x.GetComponents<MaterialFade>().ForEach(c => c.Enabled = false));
	        LevelPartObjects.ForEach(x => x.GetComponents<MaterialFade>().ForEach(c => c.Enabled = false));
        }

        public void SetLevelObjectsFadeColor(Color fadeTo) {
        }

        /// <summary>
        /// The opacity of the level edge's top, which the board fader raises to OpacityTopMax and
        /// lowers back to 0.
        /// </summary>
        public float OpacityTop { get; set; }

        public float OpacityTopMax { get; set; }

		/// <summary>
		/// Set by the staged camera, which moves the level's edge points in world space itself.
		/// </summary>
		public bool OverrideLevedgePointsWorldSpace { get; set; }

		/// <summary>
		/// The indices of the four level-edge corners the current stage shows.
		/// </summary>
		public int[] ActiveLevelEdgeCornerIndices { get; set; }

		/// <summary>
		/// The objects a stage leaves as they are when it turns its children on or off: the
		/// level's parts.
		/// </summary>
		public ICollection<GameObject> NoChangeEntityMask => LevelPartObjects;

		/// <summary>
		/// The world position of the level, the parent the generator's parts are found under.
		/// </summary>
		public Vector3 LevelPosition
		{
			// Reads and moves the parent, the same object whose subtree OnStart searches for
			// parts.
			get => transform.parent.position;
			set => transform.parent.position = value;
		}

		/// <summary>
		/// The level edge's glow, the generator's child of that name.
		/// </summary>
		public Transform LevelEdgeGlowObject => GameObject.Find("LevelEdgeGlow")?.Transform;

		public Transform LevelEdgeGlowWorldTransform => LevelEdgeGlowObject;
	}
}
