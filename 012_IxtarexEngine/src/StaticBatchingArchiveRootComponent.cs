/*
 * Marks the complex colliders under an archive root as static or not, and on deactivation marks
 * that folder's static batching atlas dirty. On activation and deactivation it collects the
 * colliders under this root, drops those attached to the animated meshes, and sets the rest to
 * static. OnStart inserts DummyStatic under the parent at node, and OnStop removes that node
 * again. Static helpers pass an archive index to every entity's AssignRenderLayers; the world
 * version uses the root named "WoArchive" with archive 0.
 */
using Ixtarex.Util;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
	[Obsolete]
	[Component("Graphics/Batching/Static Batching Archive Root", false)]
	[KeepInHeadlessMode(false)]
	public partial class StaticBatchingArchiveRootComponent : Component
	{
		#region Private

		private int archiveID;
		private GameObject DummyStatic;
		/// <summary>
		/// Colliders on these meshes keep their Static flag. The list must be assigned before
		/// activation, since SetAllColliderStatic reads its Count.
		/// </summary>
		private List<MeshComponent> AnimatedMeshComponent;
		/// <summary>
		/// When true, every remaining collider is forced static, whatever state the animated meshes
		/// are in.
		/// </summary>
		private bool isAnimatedMeshTFActive;

		#endregion

		public static Func<HashSet<MeshComponent>, GameObject, GameObject> flagAnimatedMeshFunction; //Function allowing skin component to be throw in static batching archive
		public static int archiveCount = 0;

		#region Public methods

		public StaticBatchingArchiveRootComponent()
		{

		}

		public static void AssignRenderLayersForWorld()
		{
			// A world without a root named "WoArchive" gets no render layer assignment.
			RootObject root = m_Factory.FindRootByName( "WoArchive" );
			if( root == null ) return;
			AssignRenderLayers( root.GameObject, 0 );
		}

		public static void AssignRenderLayers( GameObject root, int archive )
		{
			// The lambda captures archive, so every entity that ProcessEntities yields under root
			// gets the same index.
			ProcessEntities( root, T => T.AssignRenderLayers( archive ) );
		}

		public override void OnActivate()
		{
			SetAllColliderStatic();
		}
		public override void OnDeactivate()
		{
			// Skips both the collider update and the atlas disposal when name or folderPath is
			// null, empty or whitespace.
			if( string.IsNullOrWhiteSpace( name ) || string.IsNullOrWhiteSpace( folderPath ) ) return;
			SetAllColliderStatic();
			DisposeBatching();
		}

		public override void OnUpdate()
		{
		}
		
		public override void OnStart()
		{
			if(Parent != null)
			{
				// Pairs with OnStop, which removes the same node from the parent.
				Parent.SetChild(node, DummyStatic);
			}
		}

		public override void OnStop()
		{
			//Remove Dummy static object
			if(Parent != null)
			{
				Parent.Remove(node);
			}
		}

		public void init() {}


		#endregion

		#region Private methods
		//Maker ComplextCollider static
		private void SetAllColliderStatic()
		{
			// If no object matches name, no collider is touched.
			GameObject folderObject = FindObject( name );
			if( folderObject != null )
			{
				HashSet<ComplexCollider> colliderList = new HashSet<ComplexCollider>();
				// A HashSet holds each collider once, even if the walk reaches it more than once.
				ProcessEntities<StaticBatchingArchiveRootComponent, ComplexCollider>( this, x => colliderList.Add( x ) );

				for( int i = 0; i < AnimatedMeshComponent.Count; i++ )
				{
					ComplexCollider collider = AnimatedMeshComponent[i].GetComponent<ComplexCollider>();
					if( collider != null && colliderList.Contains( collider ) )
					{
						colliderList.Remove( collider );
					}
				}

				foreach( ComplexCollider comp in colliderList )
				{
					// All on an empty list returns true, so with no animated meshes every
					// collected collider becomes static. With two meshes, only one of which is
					// changing visibility, the colliders become static only if
					// isAnimatedMeshTFActive is set.
					comp.Static = isAnimatedMeshTFActive || AnimatedMeshComponent.All( m => m.IsInVisibilityChangeState );
				}
			}
		}

		void DisposeBatching()
		{
			// Does nothing when there is no Scene or no StaticBatching.
			Scene?.StaticBatching?.SetAtlasDirty( folderPath, OutputOptions.dummy );
		}

		#endregion

		#region Config

		/// <summary>
		/// Hidden from property browsing; the value can only be written.
		/// </summary>
		[System.ComponentModel.Browsable( false )]
		public int ArchiveID { set { archiveID = value; } }

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>
		();

		#endregion
	}
}
#pragma warning restore
