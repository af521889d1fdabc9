/*
 * Shows the progress-event bag as the summary's last item. Init embeds a start animator with the
 * handler attached. LoadAsset picks a bag animator from the current event's bag reward state and
 * waits for it to build. It then places it, takes a loading-queue slot and switches it to the
 * waiting asset. The handler frees a slot, unsubscribes itself and runs the last-item animation.
 */
using System;
using Game.DataTables;
using Game.SocialEvents;
using Ixtarex.Collections;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Game.SideProgress;

namespace UserInterface.Screens.RewardSummaries
{
	public class ProgressEventBagLoader: AssetLoader
	{
		SEMComponent SEMComponent
		{
			get
			{
				return UIParticularObserverManagerWithState<SEMComponent, SEMUIState, UIPopupIndex>.Instance(screen.gameObject).Current;
			}
		}
		EmbeddedAnimatorComponent animator;

		protected override void Init()
		{
			animator = screen.gameObject.AddEmbeddedAnimator("dabloon_completion_start", "dabloon_completion_start");
			animator.AddEventHandler(Animator_EventHandlers);
		}

		public override async void LoadAsset()
		{
			var e = SEMComponent.loloItemEvent;
			var eventType = e.EventType;
			var eventHelper = SEMEventHelperFactory.GetEventHelper(eventType);
			// This local shadows the animator field, so the steps below act on the bag animator.
			EmbeddedAnimatorComponent animator;
			var state = e.GetCurrentBagRewardState();
			switch (state)
			{
				case EventState.COMPLETED:
					animator = eventHelper.GetProceduralModelLootCompleteAnimator(e, screen.gameObject);
					break;
				case EventState.IN_PROGRESS:
					animator = eventHelper.GetProceduralModelCollectingAnimator(e, screen.gameObject);
					break;
				default: 
					// Only completed and in-progress bags have an animator; other states throw.
					throw new ArgumentOutOfRangeException("LootState", state, $"{state}");
			}

			await animator.WaitBuildDone();
			UIHelper.SetMaskRecursive(animator.gameObject, 10);
			var localTransform = animator.gameObject.LocalTransform;
			localTransform.LocalPosition = new(0, -210, -235);
			animator.gameObject.LocalTransform = localTransform;
			screen.loadingQueue.Add(1);
			animator.AssetPath = "dabloon_completion_waiting";
			animator.AssetComponent = default;
			// Removing before adding keeps a single subscription if the handler was already
			// attached.
			animator.RemoveEventHandler(Animator_EventHandlers);
			animator.AddEventHandler(Animator_EventHandlers);
		}

		void Animator_EventHandlers(object sender, AnimatorEventArgs e)
		{
			var animator = e.Animator;
			screen.loadingQueue.Remove();
			animator.RemoveEventHandler(Animator_EventHandlers);
			screen.AnimLastItem(screen.AnimPreLastItem(screen.ToLastPosition(0.25f) + 0.1f));
		}
	}
}
