using Game.Labels;
using Ixtarex.Engine;

namespace Game.Scripts.Spawning.SpecialSpawnerSubComponents
{
	/// <summary>
	/// Controls all display elements associated with a SpecialSpawner instance. 
	/// </summary>
	public class MeshController
	{
		private GameObject nameProvider;
		private SpawningPoint spawningPoint;
		private GameObject rotateMesh;
		private GameObject iconMesh;
		private LabelTile labelTile;

		/// <summary>
		/// Gets or set the Game Object which provides the name of the special spawner.
		/// </summary>
		public GameObject NameProvider
		{
			set { nameProvider = value; }
		}
		
		/// <summary>
		/// Gets or sets the spawning point associated with this MeshController instance.
		/// </summary>
		public SpawningPoint SpawningPoint
		{
			set { spawningPoint = value; }
		}

		/// <summary>
		/// Gets or sets the rotate mesh associated with this MeshController instance.
		/// </summary>
		public GameObject RotateMesh
		{
			set { rotateMesh = value; }
		}

		/// <summary>
		/// Gets or sets the icon mesh belonging to this MeshController instance.
		/// </summary>
		public GameObject IconMesh
		{
			set { iconMesh = value; }
		}
		
		/// <summary>
		/// Gets or sets the LabelTile belonging to this MeshController instance.
		/// </summary>
		public LabelTile LabelTile
		{
			set { labelTile = value; }
		}

		
		/// <summary>
		/// Updates the mesh's rotation to face its direction.
		/// </summary>
		public void UpdateMeshDirection()
		{
			Mesh mesh = rotateMesh.GetComponent<Mesh>();
			// The mesh angle runs opposite to the direction angle, so the direction angle is
			// mirrored. A direction of 90 gives 270, and a direction of 0 gives 360.
			mesh.Angle = 360f - spawningPoint.Direction.Angle;
		} 
		
		/// <summary>
		/// Updates the mesh controlled by the LabelTile to show the correct subtype in the world.
		/// </summary>
		public void UpdateMeshLabelTile()
		{
			var meshController =  nameProvider.GetComponent<TileMeshController>();
			// Loads the mesh on the name provider's TileMeshController, not on this object. Both
			// NameProvider and LabelTile must be set first.
			meshController.LoadMesh(labelTile.TileTemplateData);			
		}
	}
}
