/*
 * Walks the player through buying, selecting and starting with one pre-level booster on the
 * LevelIntro screen. The soft tutorial type, taken from the condition, chooses between the booster
 * buy button and the heal button, and the booster slot to highlight. Each step shows an arrow,
 * hooks a button or slot event that calls Advance, and EndStep removes the callbacks and the
 * arrow.
 */
using Game.Inventories;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Container = Ixtarex.Engine.UI.Flash.Display.Container;

namespace UserInterface.Tutorials
{
	public sealed class PreLevelBoosterTutorial : TutorialBase<PreLevelBoosterTutorial.Step>
	{
		public enum Step
		{
			StartBuy,
			BuyBooster,
			SelectBooster,
			Start,
            Finished
        }

		private readonly UserInterface.Screens.LevelIntro levelIntro;
		private readonly MovieClips.BoosterSlot targetBoosterSlot;
		/// <summary>
		/// Fixed at construction; every switch in StartStep and EndStep branches on it.
		/// </summary>
		private readonly SoftTutorialType tutorialType;

		public override string ID
		{
			get { return "PreLevelBoosterTutorial"; }
		}

		public PreLevelBoosterTutorial(TutorialLevelCondition condition)
		{
			tutorialType = condition.tutorialType;
			levelIntro = Root.Instance.MenuManager.GetMenuOfType<Screens.LevelIntro>();

			// For BuyHeal the slot stays null, and only the StartBuy step handles that type
			// without it.
			if (tutorialType != SoftTutorialType.BuyHeal)
				targetBoosterSlot = levelIntro.GetBoosterSlot((BoosterType)condition.tutorialType);
		}

		protected override void StartStep(Step step)
		{
			switch (step)
			{
				case Step.StartBuy:
					// Types outside these cases get neither an arrow nor a press handler, so
					// nothing here advances StartBuy for them.
					switch (tutorialType)
					{
						case SoftTutorialType.BuyBeePower:
						case SoftTutorialType.BuyChop:
						case SoftTutorialType.BuyCross:
						case SoftTutorialType.BuyFreq:
						case SoftTutorialType.BuySnip:
						case SoftTutorialType.BuySuper:
                            ShowArrowOnButtonHitZoneForever("btnBuy");
                            break;
                        case SoftTutorialType.BuyHeal:
                            ShowArrowUnderButtonHitZone("btnBoostHeal");
                            break;
                    }


                    // The second switch attaches the press handler to the same button the first
                    // switch pointed at.
                    switch (tutorialType)
                    {
						case SoftTutorialType.BuyBeePower:
						case SoftTutorialType.BuyChop:
						case SoftTutorialType.BuyCross:
						case SoftTutorialType.BuyFreq:
						case SoftTutorialType.BuySnip:
						case SoftTutorialType.BuySuper:
							var button = levelIntro.GetButtonBoosterBuy(targetBoosterSlot.boosterType);
							button.onPressed += delegate(IUIButton b) { Advance(); };
							break;

                        case SoftTutorialType.BuyHeal:
                            var healButton = Root.GetChildByName<SimpleUIButton>("btnBoostHeal");
                            healButton.onPressed += delegate (IUIButton b) { Advance(); };
                            break;
					}
					break;

				case Step.BuyBooster:
					ShowArrowOnMC(targetBoosterSlot);
					targetBoosterSlot.onBoosterBuyFinished += OnBoosterBuyFinished;
					break;

				case Step.SelectBooster:
                    ShowArrowOnMC(targetBoosterSlot);
					// The lambda is never detached by name; EndStep clears it through
					// RemoveAllEventListeners on the slot.
					targetBoosterSlot.onPress += boosterSlot => Advance();
					break;

				case Step.Start:
                    ShowArrowUnderButtonHitZone("btnStart");
                    Root.GetChildByName<SimpleUIButton>("btnStart").onPressed += delegate (IUIButton b) { Advance(); };
					break;
			}
		}

		/// <summary>
		/// The handler detaches itself on the first callback. A purchase that ends with bought
		/// false does not advance, and no later callback reaches this handler.
		/// </summary>
		private void OnBoosterBuyFinished(bool bought)
		{
			targetBoosterSlot.onBoosterBuyFinished -= OnBoosterBuyFinished;
			if (bought)
				Advance();
		}

		protected override void EndStep(Step step)
		{
			switch (step)
			{
				case Step.StartBuy:
                    switch (tutorialType)
                    {
						case SoftTutorialType.BuyBeePower:
						case SoftTutorialType.BuyChop:
						case SoftTutorialType.BuyCross:
						case SoftTutorialType.BuyFreq:
						case SoftTutorialType.BuySnip:
						case SoftTutorialType.BuySuper:
                            RemoveButtonCallbacks("btnBuy");
                            break;

                        case SoftTutorialType.BuyHeal:
                            RemoveButtonCallbacks("btnBoostHeal");
                            break;
                    }

					HideArrow();
					break;
				case Step.BuyBooster:
					// Detaching an already removed handler is a no-op. RemoveAllEventListeners
					// then clears any other slot listeners.
					targetBoosterSlot.onBoosterBuyFinished -= OnBoosterBuyFinished;
					targetBoosterSlot.RemoveAllEventListeners();
					HideArrow();
					break;
				case Step.SelectBooster:
					targetBoosterSlot.RemoveAllEventListeners();
					HideArrow();
					break;
				case Step.Start:
                    RemoveButtonCallbacks("btnStart");
                    HideArrow();
					break;
				case Step.Finished:
					break;
			}
		}
	}
}
