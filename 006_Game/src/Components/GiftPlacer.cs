/*
 * On start, puts clones of a gift tile loaded from a template into containers of the current
 * level's stage. On stop, it detaches every GiftPlacableMark in the world. A container receives a
 * gift only if it carries a mark, is not destroyed, is fully adjacent and has supporter content.
 * Containers set aside for gifts are filled first with the stage total when the stage asks for
 * that order; other containers then get the remaining count.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Scripts;
using Game.Scripts.Stages;
using Game.Scripts.TileActions.TileSwoop;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Components
{
    public class GiftPlacer : Component, IFastAccess
	{
		#region Fields

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		string giftTemplateName;		
		[FileName("All", "*.tx")]		
		public string GiftTemplateName { set => giftTemplateName = value; }	
		
		#endregion

		#region Overrides

		public override void OnStart()
		{
			base.OnStart();
			PlaceGifts(SceneManager.Instance.CurrentLevel.Stage);
		}

		public override void OnStop()
        {
			RemoveMarks();
        }

        #endregion

        #region Methods
		
		void RemoveMarks()
        {
	        // Setting Parent to null detaches each mark from its container, so the marks do not
	        // stay behind after the component stops.
	        var markableObjects = (GameEngine.Instance.RootNode as World).FindGameObjects<GiftPlacableMark>();

	        if (!markableObjects.Any()) return;
	        foreach (var markableObject in markableObjects)
		        markableObject.Parent = null;
        }

        protected void PlaceGifts(Stage stage)
		{
			if (stage == null) return;
	        
			if (stage.HasContainersForGiftsBeforeOtherContainers)
				FillContainers(stage.GetContainersForGifts(), stage.TotalGifts);
			
			if (stage.RemainingGifts <= 0) return;
			
			FillContainers(stage.GetContainersNotForGifts(), stage.RemainingGifts);
		}

		void FillContainers(IEnumerable<Container> containers, int amountToPlace)
		{
			if (amountToPlace <= 0) return;

			var markableObjects = (GameEngine.Instance.RootNode as World).FindGameObjects<GiftPlacableMark>();

			if (!markableObjects.Any())
				return;
			
			var affectedContainers = containers
				.Where(x => SystemUtility.IsNotNullOrDestroyed(x))
				.Where(x => x.Adjacency.IsFullyAdjacent)
				.Where(x => x.Content.IsSupporter);
			
			if (!affectedContainers.Any()) return;
			
			var gift = GameEngine.Instance.LoadTemplate(giftTemplateName) as Tile;
			
			gift.PlayIdle();
			
			var adjacencyKeysForAffectedContainers = affectedContainers.Select(rc => rc.Adjacency.Key).ToList();
			
			// Each mark's parent is treated as its container, and As<Container>() is dereferenced
			// on every parent, so each mark must sit directly under a container.
			var markableObjectParents = markableObjects.Select(x => x.Parent);
			
			markableObjectParents = markableObjectParents.Where(x => adjacencyKeysForAffectedContainers.Contains(x.As<Container>().Adjacency.Key));
			
			var markedContainers = markableObjectParents.Select(x => x as Container);

			foreach (var rc in markedContainers)
	        {
		        var gameObjectDuplicate = (Tile)gift.Clone();
		        var pos3dDuplicate = rc.Content.Pos3d;
		        pos3dDuplicate.Z = 20;
		        
		        rc.Content.Model = gameObjectDuplicate;
		        rc.Content.MayContainGift = true;
		        rc.Content.UpdateUserDefinedName();
		        rc.Content.UpdateWorldPosition();

		        gameObjectDuplicate.Parameter.Add("playBounceAnimation", true);

		        if (gameObjectDuplicate.GetComponent<GiftContent>() == null)
                    gameObjectDuplicate.AddComponent(new GiftContent{ MayContainGift = true });

		        // Iterating from the end keeps the indices valid if disposing an attachment
		        // removes it from the list.
		        for (var i = rc.Attachments.Count - 1; i >= 0; i--)
		        {
			        var attachment = rc.Attachments[i];
			        attachment.Dispose();
		        }

		        // The post-decrement compares the old count. With amountToPlace 3, the first
		        // container sees 3, the second 2, and the third 1 and breaks, so at most 3 gifts
		        // are placed. Fewer marked containers simply end the loop sooner.
		        if (amountToPlace-- <= 1) break;
	        }
		}

        #endregion
    }
}
