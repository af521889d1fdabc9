using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Templates;
using Ixtarex.Util;
using glitch.video;

namespace Ixtarex.Engine
{
	[Component("Graphics/Geometry/Terrain")]
	public class TerrainComponent : MeshComponent, IFastAccess
	{
		private int size;
		private string heightMapFile;

		private TerrainMesh mesh;
		private HeightMap heights;

		/// <summary>
		/// Constructor that gets called from the factory class when this component is instance.
		/// </summary>
		public TerrainComponent()
		{
		}

		private void TerrainComponent_Disposing()
		{
			// mesh must have been created before disposal reaches here.
			mesh.Dispose();
			mesh = null;

			heights = null;
		}

		[FileName("Raw File", "*.raw")]
		public string HeightMapFile
		{
			set
			{
				if ( heightMapFile != value )
				{
					heightMapFile = value;

					// A height map is created only when none exists, sized from the current size;
					// an existing map is kept as is.
					if ( heights == null )
						heights = new HeightMap(size);
				}
			}
		}

		public void SetHeight(int x, int y, float height)
		{
			heights.SetHeight(x, y, height);
			// Mesh rows run opposite to the height map: with size 64, height-map row 10 becomes
			// mesh row 53.
			mesh.SetHeight(x, size - 1 - y, height);

			// Just update the vertices of the grid for better performance
			mesh.UpdateVertices();
		}

		/// <summary>
		/// Gets or sets the size of the terrain grid.
		/// </summary>
		/// <value>The size of the terrain.</value>
		public int Size
		{
			get
			{
				return size;
			}

			private set
			{
				size = value;
			}
		}

		/// <summary>
		/// Gets or sets the scale of the terrain.
		/// </summary>
		/// <value>The terrain's scale.</value>
		public Vector3 Scale
		{
			set
			{
				transform.localScale = value;
			}
		}

		public void UpdateMesh()
		{
			mesh.UpdateVertices();
		}

		/// <summary>
		/// Creates a default height map structure for this terrain.
		/// </summary>
		[Verb("Create")]
		public void CreateHeightMap()
		{
			// Replaces any existing map with a zeroed Size × Size one. Because heights is now set,
			// clearing HeightMapFile below keeps this new map.
			heights = new HeightMap(Size);
			heights.Clear();

			HeightMapFile = null;
		}		

		public HeightMap Heights { get { return heights; } }
	}
}
