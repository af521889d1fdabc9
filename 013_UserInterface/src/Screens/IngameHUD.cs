/*
 * Partial class for the in-level HUD menu, holding references to the moves counter, requirement
 * icons, skill displays, booster buttons and level-end gold widgets, along with the booster
 * objects and touch handlers behind them. Each booster button tap goes to ActivateBoosterButton
 * with a booster type, an unlock level and an activation flag. The hammer tap also passes a
 * callback that checks the board for powerups. The pause handler works through character
 * dialogues, tutorials and soft tutorials in turn, and only then rejects the touch and asks the
 * game state manager to pause. State is shared through the static Instance and IsTutorialActive
 * members and the per-instance isSoftTutorialActive flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Game.Boosters;
using Game.Characters;
using Game.Inventories;
using Game.Items;
using Game.LevelEnd;
using Game.Online;
using Game.Store;
using Game.Tutorials;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using JetBrains.Annotations;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Redirections;
using UserInterface.Tutorials;

namespace UserInterface.Screens
{
	public partial class IngameHUD : UIMenu, IFastAccess
	{
		[DebugAttribute("ABTest")]
		public static bool UseOriginalSkillDisplay
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public EncouragementHandler EncouragementHandler { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// Readonly only fixes the reference. The same dictionary lives for the whole HUD, and its
		/// entries can still be added or removed.
		/// </summary>
		private readonly Dictionary<string, MovieClip> objectiveTargets = new Dictionary<string, MovieClip>();

		private const float kRequirementsScale = 1.15f;

		[UsedImplicitly] public MovieClip movesReminderCover;

		public SkillDisplay skillDisplay;
		public SkillDisplayOriginal skillDisplayOriginal;
		
		/// <summary>
		/// Returns the field itself, not a copy, so callers that add or remove entries change the
		/// HUD's own map.
		/// </summary>
		public Dictionary<string, MovieClip> ObjectiveTargets { [MethodImpl(MethodImplOptions.NoInlining)] get => objectiveTargets; }
		
		public BgRequirements bgRequirements;
		public BgMoves bgMoves;

		public IngameHUDTextMovesTitle textMovesTitle;
		public IngameHUDTextMovesAmount textMovesAmount;

		public ButtonSettings btnPause;
		public IngameHUDHammerButton btnHammer;
		public IngameHUDSkillChargeButton btnSkillCharge;
		public IngameHUDBoardRearrangeButton btnBoardRearrange;
		public IngameHUDRowClearerButton btnRowClearer;
		public IngameHUDColumnClearerButton btnColumnClearer;

		public Control UsedSkillDisplay { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public QuestProgress questProgress;
		public LevelEndBonusGold levelCompletedBonusGold;
		public LevelEndPiggyGold levelCompletedPiggyGold;

		public MovieClip bgHolder;
		public MovieClip fxHolder;
		public Textfield textSkip;

		public ButtonSoftTutorial btnSoftTutorial;

		public MovieClip bottomMask;

		private Hammer hammerBooster;
		private SkillChargeBooster skillChargeBooster;
		private BoardRearrangeBooster boardRearrangeBooster;
		private RowClearerBooster rowClearerBooster;
		private ColumnClearerBooster columnClearerBooster;

		private Sprite labelLayer;
		private Inventory inventory;

		private List<IngameHUDRequirement> requirementIcons;
		private IngameCharacterTooltip ingameCharacterTooltip;

		private bool LevelFinished;

		private long goldAmountAtStart;

		private int levelCompletedBonusGoldCurrentAmount;
		private float levelCompletedPiggyGoldCurrentAmount;

		private List<Tween> levelEndTweens;

		/// <summary>
		/// The private setters mean only code inside IngameHUD can assign the sequence or the
		/// skipped flag, while any caller can read them.
		/// </summary>
		public LevelEndSequence levelEndSequence { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public bool levelEndSequenceSkipped { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
		private GameObject characterNode;
		private Game.Online.EasyOnlineComponent easyOnline;
		private TweenCancellationToken questProgressTweenCancellationToken;
		
		public bool CanEnableBoosters
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		} 
		
		private Game.Characters.CharacterManager characterManager
		{
			// Looked up in the world on every access, so each use in a handler gets whatever
			// instance is there at that moment.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get =>
				Game.Components.Find.First<Game.Characters.CharacterManager>();
		}
		
		private bool isCharacterQuestActive;

		/// <summary>
		/// Static, so the flag is shared by every HUD instance. BtnPause_TouchTap reads it both in
		/// its popup check and inside its loop.
		/// </summary>
		public static bool IsTutorialActive;

		/// <summary>
		/// Per-instance soft tutorial flag. HasActiveSoftTutorial reports it and
		/// ClickToProceedSoftTutorial clears it, which is what lets the pause loop move past a soft
		/// tutorial.
		/// </summary>
		private bool isSoftTutorialActive;
		private string hammerSFX;
		private ButtonActivateBooster[] boosterButtons;

		/// <summary>
		/// Static, so one token map is shared by all HUD instances rather than built per screen.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// The HUD created last, which the in-level tutorials drive.
		/// </summary>
		public static IngameHUD Instance { get; private set; }
			
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IngameHUD()
		{
			// Each construction overwrites Instance. After two HUDs are created, Instance points
			// at the second, even if the first is still on stage.
			Instance = this;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateMemberUseOriginalSkillDisplay()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetPauseButtonVisible()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRequirements()
		{
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetTutorialRequirements()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InitSkillDisplay(Character character)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSkillActivated(Cluster cluster)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnClusterCollected(Cluster cluster) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SkillDisplay_OnSkillGathered()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitSkillTooltipOnTap(Character character)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IngameHUD_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// Post-level objective hints are hidden only when the character tooltip accepts focus
			// from this touch. A tap that the tooltip declines leaves the hints as they are.
			if (ingameCharacterTooltip.TryToSetFocus(touchEvent))
				HideAllPostLevelObjectivesHints();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSkillAnimationEnded()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ResetButtons()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSkillTriggered()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowRearrangementAnnouncement()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowPowerupMergeHint(Game.Scripts.Tile powerup1, Game.Scripts.Tile powerup2)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowTileHint(Game.Scripts.Tile[] hintTiles)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowIngameCharacterHint(IngameCharacterHint ingameCharacterHint)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowIngameSkillTooltip()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HideIngameSkillTooltip()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HideOverlay(object overlay)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveOverlay(object overlay)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PositionPrelevelBoosterSlots()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowLevelIntro()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRedirections()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleBuyBoosterRedirection(BuyBooster.BuyBoosterRedirection obj)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IngameHUD_OnConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus status)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnResize(object sender, EventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LevelStarted()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CharacterLoaded(Character character)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleLevelEnd(LevelEndSequence sequence)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void IngameHUD_TouchBegin(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetVisualSoftTutorialVisibility()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnSetBoostersVisible(bool visible)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AnimShowHUDElements()
		{
		}

		/// <summary>
		/// The order of checks matters here. A running quest character dialogue blocks the pause
		/// outright, while a mini character dialogue is ended and the handler continues. The soft
		/// tutorial step, the popup loop and finally the pause request come after that.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnPause_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// Returning here leaves the game unpaused and the touch not rejected, so the tap has
			// no effect while the dialogue runs.
			if (characterManager.IsQuestCharacterDialogueActive())
			{
				return;
			}

			// Unlike the check above, this case does not stop the pause. The handler calls
			// TriggerQuestCharacterHanged and falls through to the remaining steps.
			if (characterManager.GetMiniCharacterDialogueStatus())
			{
				characterManager.TriggerQuestCharacterHanged();
			}
			
			// This runs only for the TYPE_1_MOVES generic soft tutorial. It locks soft tutorials
			// and deactivates that tutorial before the popup loop, so it cannot come back while
			// the pause is handled.
			if (State.App.SoftTutGeneric.Is(State.App.SoftTutTypeGeneric.TYPE_1_MOVES))
			{
				SoftTutorial.SetSoftTutorialsLocked(true);
				State.App.SoftTutGeneric.SetActive(false);
			}

			// Returns true if any blocking popup is up: a tutorial (static flag), the moves
			// booster sitting in its preview state, or an active soft tutorial. The soft tutorial
			// result is computed first, whatever the other two checks give.
			bool HasMiniPopups()
			{
				var res = HasActiveSoftTutorial();
				if (IngameHUD.IsTutorialActive != false ||
				    IngameMovesBooster.GetInstance() != null && IngameMovesBooster.GetInstance().State == IngameMovesBooster.STATE.STATE_PREVIEW || res)
				{
					return true;
				}
				return false;
			}
				
			// Repeats until HasMiniPopups is false, so each pass depends on the proceed call
			// clearing the popup it handled. For example, with only a soft tutorial active, the
			// first pass clears the flag and the second check lets the handler go on to pause.
			while (HasMiniPopups())
			{
				// If the level is not initialized yet, the handler leaves without proceeding any
				// tutorial and without pausing.
				if (!State.App.GameMission.LevelInitialized)
				{
					return;
				}
				
				// Tutorials take priority over soft tutorials. When both are active, the tutorial
				// is proceeded first and the soft tutorial waits for a later pass.
				if (IsTutorialActive)
				{
					IngameHUD.SoftTutorialManager.ProceedTutorialClicked();
				}
				else if (HasActiveSoftTutorial())
				{
					ClickToProceedSoftTutorial();
				}
				else
				{
					// Reached when the only remaining popup is the moves booster preview. That
					// case has no proceed action here, so the pause is dropped instead of looping
					// forever.
					return;
				}
			}
			// Only reached once no popup remains. The touch is rejected before the game state
			// manager is told the pause button was clicked.
			RejectTouch();
			Services.GetInstance().GameStateManager.PauseButtonClicked();
			
		}
		public override InteractiveObject BackKeyHandler { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Dispose()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitQuestProgress()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshMoveIndicator()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowMovesReminder(int moves)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMoved(Game.Scripts.Tile obj = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LastMovesWarning(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HideMovesCounter()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HideRequirements()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HideBottomUI()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowBottomUI()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowQuestProgress()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HideQuestProgress(object param = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowSoftTutorial(SoftTutorialType softTutorialType, bool showInstantly)
		{
		}

		/// <summary>
		/// Reports the flag directly. BtnPause_TouchTap calls this both inside HasMiniPopups and
		/// again in its loop, so both calls see any change made by ClickToProceedSoftTutorial.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool HasActiveSoftTutorial()
		{
			return isSoftTutorialActive;
		}

		/// <summary>
		/// Proceeds the active soft tutorial as a tap on it would, which ends it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClickToProceedSoftTutorial()
		{
			isSoftTutorialActive = false;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnFocusOut(ViewsStackActionArgs<Menu> actionArgs)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadLevelEndEffectsWithDelay(Time delay)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HideBgEffects(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LevelEndSequence_OnCharacterMovedBackFromCenter(object sender, EventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LevelEndBombingOver(object sender, EventArgs args)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLevelFinished(object sender, LevelFinishedEventArgs args)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AnimateObjectiveTarget(string tag)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnAddedToStack(ViewsStackActionArgs<Menu> actionArgs)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnBeforePrelevelBoosterSequenceStarted(int obj)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HintShown(Game.Scripts.Tile[] hintTiles)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnItemAddedToInventory(IInventoryItem item)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnItemRemovedFromInventory(IInventoryItem item)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Sequence_OnMoveRewardGoldEarned(object sender, CurrencyChangedEventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Sequence_OnBaseGoldEarned(object sender, GoldPresentedEventArgs e)
		{
			
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Sequence_OnPiggyGoldEarned(object sender, GoldPresentedEventArgs e)
		{
			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleSuccess(LevelEndSequence sequence)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshHammerCounter()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshSkillChargeCounter()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshRowClearerCounter()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshColumnClearerCounter()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshBoardRearrangeCounter()
		{
		}
		
		/// <summary>
		/// The handler is async void, so the event source gets control back at the first await and
		/// cannot see when activation finishes or whether it throws. The sender is cast to
		/// ButtonActivateBooster, so this handler must only be attached to such buttons.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void BtnHammer_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			ButtonActivateBooster button = (ButtonActivateBooster)sender;
			// For the hammer, the booster type's own numeric value is passed as the unlock level
			// and activation is always allowed. The callback's true or false result is handed to
			// ActivateBoosterButton.
			await ActivateBoosterButton(button, BoosterType.HAMMER, (int) BoosterType.HAMMER, true, () =>
			{
				// With a powerup on board, the overlay and skill tooltip are hidden and the board
				// logic state is set to SPECIAL_OBJECTIVE_AT_PLAYER_REQUEST before the callback
				// returns true.
				if (Services.GetInstance().BoardManager.IsAnyPowerupOnBoard())
				{
					HideOverlay(this);
					HideIngameSkillTooltip();
					State.App.GameMission.BoardLogicState =
						Manhattan.LogicCore.BoardLogicState.SPECIAL_OBJECTIVE_AT_PLAYER_REQUEST;
					return true;
				}

				// With no powerup on board, the hammer tooltip is shown instead and the callback
				// returns false, leaving the board logic state unchanged.
				ShowHammerTooltip();

				return false;
			});
		}

		/// <summary>
		/// Passes only the type and its numeric value as the level, so the remaining
		/// ActivateBoosterButton arguments keep their defaults, unlike the hammer tap.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void BtnSkillCharge_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			ButtonActivateBooster btnSkillCharge = (ButtonActivateBooster)sender;

			await ActivateBoosterButton(btnSkillCharge, BoosterType.SKILLCHARGE, (int) BoosterType.SKILLCHARGE);
		}
		

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void BtnBoardRearrange_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			ButtonActivateBooster btnBoardRearrange = (ButtonActivateBooster)sender;

			// The button's BoosterType value serves as both the activation flag and the unlock
			// level. Zero gives false with level 0, and any other value, say 5, gives true with
			// level 5.
			bool rearrangeCanBeActivated = btnBoardRearrange.BoosterType != 0;
			int rearrangeUnlockLevel = btnBoardRearrange.BoosterType;
			
			
			await ActivateBoosterButton(btnBoardRearrange, BoosterType.BOARD_REARRANGE, rearrangeUnlockLevel, rearrangeCanBeActivated);
		}
		
		/// <summary>
		/// Built the same way as the board rearrange tap. The button's own BoosterType value is the
		/// unlock level, and a value of zero means it cannot be activated.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void BtnColumnClearer_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			ButtonActivateBooster btnColumnClearer = (ButtonActivateBooster)sender;

			bool columnClearerCanBeActivated = btnColumnClearer.BoosterType != 0;
			int columnClearerUnlockLevel = btnColumnClearer.BoosterType;
			
			await ActivateBoosterButton(btnColumnClearer, BoosterType.COLUMN_CLEARER, columnClearerUnlockLevel, columnClearerCanBeActivated);
		}
		
		/// <summary>
		/// Like the skill charge tap, this passes the enum's numeric value as the level and leaves
		/// the other arguments at their defaults.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void BtnRowClearer_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			ButtonActivateBooster btnRowClearer = (ButtonActivateBooster)sender;

			await ActivateBoosterButton(btnRowClearer, BoosterType.ROW_CLEARER, (int) BoosterType.ROW_CLEARER);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EnableBoosters(bool enable)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayImpactSFX()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowFloatingText(UIButton button, string text)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowRequirementsOnStart()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRequirementsAnimatedToPlace()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowHideHUDElements(bool b)
		{
		}

		/// <summary>
		/// Explicit interface implementation, so this method can only be called through an
		/// IFastAccess reference, not through an IngameHUD one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		/// <summary>
		/// Public and nested, so code outside the HUD refers to it as
		/// IngameHUD.ActionPhaseRedirection. It derives from Redirection and is built with a
		/// parameterless constructor.
		/// </summary>
		public class ActionPhaseRedirection : Redirection
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ActionPhaseRedirection()
			{
			}
		}
	}
}
