/*
 * Builds a photo wall mesh entry asynchronously. It loads the mesh prefab, finds its node under
 * the base resources collection and plays its "idle" clip, then converts that node into a resource
 * named ParentNodeName with a 0.1 skeleton blend time. Finally it creates a game object from that
 * resource and passes it to OnCreatedGameObject.
 */
using Ixtarex.Engine;
using System;

namespace Game.PhotoWall.EntrySetter
{
	public class MeshSetter : IEntrySetter
	{
		public GameObject EntryGameObject { get; set; }

		public virtual string EntryId { get; set; }
		public string ParentNodeName
		{
			set;
			private get;
		}

		public string AnimationClipName
		{
			set;
			private get;
		}

		public Action<GameObject> OnCreatedGameObject
		{
			set;
			private get;
		}

		/// <summary>
		/// async void cannot be awaited, so the OnCreatedGameObject callback is the only sign of
		/// completion; it is invoked without a null check and must be set before Setup runs.
		/// </summary>
		public virtual async void Setup()
		{
			var go = await GameObject.CreateInstanceAsync("GameObjects/PhotoWall/Mesh");

			var collection = World.Root.Find(Collections.World.BaseResources, true);

			var goNode = collection.Find(go.GameObjectName, true);

			//animation handling
			var animation = goNode.FindComponent<Animation>();
			animation.SetAnimationFromMesh();
			animation.PlayClip("idle");

			var resource = GameObject.CreateResource(ParentNodeName);
			GameObjectToNodeTool.ConvertToNode(World.MainCamera, ParentNodeName, goNode, resource, null);

			SkeletonAnimationNode skeletonNode = resource.FindNode<SkeletonAnimationNode>(ParentNodeName);
			skeletonNode.BlendTime = 0.1f;

			var newGameObject = GameObject.Create(resource);

			OnCreatedGameObject(newGameObject);
		}
	}
}
