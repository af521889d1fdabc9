/*
 * Loads an animated icon for a bundle reward. It walks the bundle items and takes the first tour
 * resource whose animator name passes sIsMale. It embeds that animator on the screen at the
 * reward's icon frame and takes a loading-queue slot, then stops searching. When the animator
 * raises an event, the handler frees a slot and swaps the rendered display object into the icon.
 */
using System.Collections.Generic;
using Game.DataTables;
using Game.Rewards;
using Ixtarex.Collections;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;

namespace UserInterface.Screens.RewardSummaries
{
	public class BundleItemLoader: AssetLoader
	{
		public override void LoadAsset()
		{
			foreach (var reward in screen.data.BundleItems)
			{
				var (uiAssetId, uiIconIndex, _) = reward.ActualReward.GetImageData();
				var tourResources = TourDataTable.Instance.GetResourcesForId((int) uiAssetId);
				foreach (var tourResource in tourResources)
				{
					if (!CharactersAnimNames.sIsMale(tourResource.AnimatorName))
						continue;

					screen.loadingQueue.Add(1);
					var animator = screen.gameObject.AddEmbeddedAnimator(tourResource.DownloadPath, tourResource.AnimatorName, 0);
					animator.AddEventHandler(Animator_EventHandlers);
					animator.FrameIndex = (int) uiIconIndex;
					animator.FirstBoundObject.UpdateObj(false);
					return;
				}
			}
		}

		void Animator_EventHandlers(object sender, AnimatorEventArgs eventArgs)
		{
			screen.loadingQueue.Remove();
			var animator = eventArgs.Animator;
			var gameObject = animator.Owner;
			var iconFunc = animator.FirstBoundObject;
			var localTransform = gameObject.LocalTransform;
			var parent = gameObject.Parent;
			// The owner's transform is set to (900, 35, 0) times the parent's x scale only while
			// the display object is created, and is then restored.
			gameObject.LocalTransform = new(new Vec3D<uint>(900, 35, 0) * parent.LocalTransform.LocalScale.x);
			var iconDisplayObject = SEMHelper.CreateDisplayObject(UnitedFlashMovie.FlashMovieMain, animator);
			gameObject.LocalTransform = localTransform;
			iconFunc.CreateAndReplaceDisplayObj(iconDisplayObject, null, false);
		}
	}
}
