/*
 * Shows the out-of-moves screen, which pauses the game and offers to buy extra moves or give up.
 * On show it sizes the background, sets up the continue badge from the store item and reveals the
 * requirements bubble. The buy tap locks the controls and then either opens a booster reminder or
 * awaits the purchase. A successful purchase raises OnBuy and redirects to a success confirmation;
 * otherwise the controls unlock. The give-up tap gathers progress, motivation, collection and
 * challenge panels into progressPanels, pops this menu and raises OnLeave. The play tap either
 * buys in the tutorial or opens a confirmation popup for the character's store code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Collections;
using Game.DataTables;
using Game.Store;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;
using Game.Scripts.Events;
using Game.Tracking;
using Game.Tracking.DataClasses;
using Ixtarex.Logs;
using UserInterface.Redirections;

namespace UserInterface.Screens
{
	[FastAccessProvider(false)]
	public partial class OutOfMoves : UIMenu
	{
		/// <summary>
		/// Called when moves are bought and applied.
		/// </summary>
		public event Action OnBuy;
		/// <summary>
		/// Raised from MenuPop after the screen is hidden. MenuPop can run several times in one
		/// give-up: directly, inside AddChallengePanel, and when a collection panel comes back.
		/// </summary>
		public event Action OnLeave;
		/// <summary>
		/// Raised with the popup's Args once the booster reminder finishes.
		/// </summary>
		public event Action<BoosterReminderEventArgs> OnBoosterReminderClosed;
		
		/// <summary>
		/// The new modifier gives this screen its own nested Redirection type, hiding the inherited
		/// one.
		/// </summary>
		public new class Redirection : UserInterface.Redirections.Redirection { }

		#region MovieClips

		public Textfield textOutOfMoves = null;
		public OutOfMovesContinueBadge continueBadge = null;
		public ButtonGiveUp btnClose = null;
		public UIButtonBuy btnBuy = null;
		public UIButton btnPlay = null;
		public TemplateBg bg = null;
		public OutOfMovesRequirements bubbleLarge = null;
		public MovieClip render = null;
		public TopbarSlotSC topbarSC = null;
		public Textfield textLoseProgress = null;
		public Textfield textLoseProgressDesc = null;

		#endregion

		#region Properties
		
		/// <summary>
		/// Current character used when gameplay occurs
		/// </summary>
		private readonly CharacterData currentCharacter;

		/// <summary>
		/// The number of times this item was purchased at the point when this screen was opened.
		/// </summary>
		private readonly int movePurchaseCounter;

		/// <summary>
		/// Store item used for purchasing moves.
		/// </summary>
		private StoreItem storeItem;
		
		/// <summary>
		/// Both are reset on every give-up tap; the list is rebuilt from scratch in
		/// BtnClose_TouchTap.
		/// </summary>
		private bool progressShown;
		private List<DisplayObjectContainer> progressPanels;

		/// <summary>
		/// Always true, so the game stays paused while this screen is open.
		/// </summary>
		public override bool PausesGame
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => true;
		}


		#endregion

		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		public OutOfMoves(CharacterData currentCharacter, int movePurchaseCounter)
		{
			this.currentCharacter = currentCharacter;
			this.movePurchaseCounter = movePurchaseCounter;
			
			// The constructor writes to textOutOfMoves, so that field must already be bound when
			// this body runs, or this line throws.
			textOutOfMoves.SetText(currentCharacter.OutOfMovesMessage);
		}

		#endregion

		#region Event Handlers

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			base.OnAddedToStage(sender, e);
			
			// The background is shown and sized to this menu before the badge and bubble are set
			// up.
			bg.SetShow();
			bg.SetSizeGame(this.Width, this.Height);
			bg.Visible = true;
			
			// Uses the first purchase icon of storeItem, so storeItem must be set and
			// PurchaseIcons must hold at least one entry. The callback hides both the badge and
			// the give-up button.
			continueBadge.Init( storeItem.PurchaseIcons[0].Texture, storeItem.material.Material, movePurchaseCounter, () => { continueBadge.visible = false; btnClose.Visible = false; } );
			
			// Make invisible but opaque so that we can calculate its y position
			bubbleLarge.alpha = 0;
			bubbleLarge.visible = false;
			// The message text stays hidden; only the bubble is brought back by
			// StartShowAnimation.
			textOutOfMoves.visible = false;

			// bubbleLarge was just made invisible, so this call takes the else branch and shows
			// the bubble at full opacity right away.
			StartShowAnimation();

			// An invalid store item is never passed to LoadOfferedItem; the completion callback
			// does nothing.
			if( storeItem.IsValid() )
				DataLogicController.LoadOfferedItem( storeItem, null, (object obj) => {} );
		}

		/// <summary>
		/// Starts the animations that play when this screen is shown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartShowAnimation()
		{
			// The delayed 0.8 s fade-in runs only when the bubble is already visible on entry;
			// otherwise it snaps to alpha 1 and becomes visible.
			if( bubbleLarge.visible )
				bubbleLarge.Tweener.AddTween( new TweenProperties() { autoAlpha = 1 }.SetDelay( 0.8f ) );
			else
			{
				bubbleLarge.alpha = 1.0f;
				bubbleLarge.visible = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnPlay_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// The checkpoint timestamp for this store item is recorded before the purchase or
			// popup flow starts.
			StoreUtilities.UpdateFirstStoreItemOpenTimestampForCheckpoint(this.storeItem.StoreItemKey);
			ShowOutOfMoves();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowOutOfMoves()
		{
			var tutorialData = App.DataProxy.DataLogicController.GetActiveGroup().TutorialsTable;
			var currentLevelData = App.DataProxy.DataLogicController.GetActiveGroup().LevelData ;
			
			// Tutorial levels are detected by comparing the theme name to the Tutorial theme's
			// text.
			if (currentLevelData.ThemeName == LevelThemes.Tutorial.Text())
			{
				if (this.storeItem.Material == PaymentMaterial.Real)
				{
					// The purchase is not awaited, so Close runs at once. Both this branch and the
					// error branch then redirect to OutOfLives with the default currency.
					this.BuyStoreItem(this.storeItem.StoreItemKey, true);
					Close();
				}
				else
					Log.Error("storeItem isNull!");
				
				OutOfLives.Redirection result = new OutOfLives.Redirection(default(CurrencyType));
				result.ComeBackScreen = "SmoothlySendToLevelStartScreen";
				this.Redirect(result);
			}
			else
			{
				// Outside the tutorial, the confirmation popup is keyed by the character's store
				// code, has no comeback screen and restarts on close. This screen closes through a
				// command rather than a direct call.
				var result = new ConfirmationPopup.Redirection( codeString: $"{currentCharacter.OutOfMovesStoreCode}" );
				result.ComeBackScreen = null;
				result.RestartOnClose = true;

				this.Redirect(result);
				this.ExecuteCommand(nameof(Close));
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// Make sure that all the event listeners are removed
			RemoveButtonListeners();

			{
				// Finds the level whose Name matches the LevelName in the level start screen's
				// parsed comeback redirection. The cast to LevelStartScreen.Redirection throws if
				// that comeback is a different redirection type.
				var level = App.Module<DataTableManager>().Get<LevelData>().Find(l => 
					l.Name == ((LevelStartScreen.Redirection) App.Module<UserInterfaceModule>().
					GetMenuByClassName( RedirectScreen.LevelStartScreen.ToString() ).
					ComeBackScreen.FullyParsed().ComeBackScreen).LevelName);
				// If playing daily tasks - skip remove
				if (level == null || level.DailyTasks.IsNullOrDefault() == false && level.DailyTasks.Value.IsDailyTask)
				{
					Close();
					return;
				}
			}
			
			var motivationPanel = topbarSC.GetTopbarSlotSCClass().GetTopbarSCClass().GetMotivationPanel();
			
				progressShown = false;
				progressPanels = new List<DisplayObjectContainer>();
				
				// Grouped as (an active product exists && PROGRESS_ON_HIT_DISPLAY_NOT_COMPLETED)
				// || END_OF_LEVEL, so the END_OF_LEVEL flag alone is enough to add the progress
				// panel.
				if (App.DataProxy.DataClass.GetActiveProducts().FirstOrDefault(product => product.IsActive) != null && 
				    App.Module<HitDisplayModule>().GetActiveHitDisplayConfigValues().Visibility.HasVisibility
				    (HitDisplayVisibilityConditions.PROGRESS_ON_HIT_DISPLAY_NOT_COMPLETED) ||
				    App.Module<HitDisplayModule>().GetActiveHitDisplayConfigValues().Visibility.HasVisibility
				    (HitDisplayVisibilityConditions.END_OF_LEVEL))
				{
					AddProgressPanel();
				}
			
				if (motivationPanel != null)
				{
					// Added after the progress panel, so the list order is progress, then
					// motivation, then collection panels.
					progressPanels.Add(motivationPanel);
				}

                if (App.Module<CollectionManager>().CurrentCollectionEvent.IsNullOrDefault() == false &&
                    App.Module<HitDisplayModule>().GetActiveHitDisplayConfigValues().Visibility.HasVisibility
                    (HitDisplayVisibilityConditions.SC_RELATED_CHALLENGES_NOT_COMPLETED))
                {
                    // Collection panels are added only when a collection event is running and the
                    // SC challenges visibility flag is set.
                    AddCollectionEventPanels();
                }
				
				// Always called; it does nothing unless the challenge panel menu exists.
				AddChallengePanel();

				// Hides this screen, ends its caches and raises OnLeave before the buttons below
				// are hidden.
				MenuPop(sender, new EventArgs());

				btnClose.Visible = false;
				btnBuy.Visible = false;
				continueBadge.visible = false;

				StartHideAnimation();

				// All tweens are removed right after StartHideAnimation is called, and the
				// bubble's image is cleared.
				RemoveAllTweens();

				bubbleLarge.SetImage(null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddChallengePanel()
		{
			// The challenge panel can be null; every use below checks for that first.
			var challengePanel = (ChallengePanel) app.GetMenu(RedirectScreen.ChallangePanel.ToString());
			var outOfMovesRedirect = new OutOfMovesPanel.Redirection();

			if (challengePanel != null && !app.DataProxy.DataCache.IsNullOrDefault())
			{
				// The calendar branch runs only when the cache holds exactly
				// typeof(DailyChallenge) under the calendar data key.
				if(app.DataProxy.DataCache.GetFromCache( "UI.Menu.Popup.DailyRewardsCalendarPopup.Data" ) != null
				    && app.DataProxy.DataCache.GetFromCache( "UI.Menu.Popup.DailyRewardsCalendarPopup.Data" ) is Type
				    && (Type)app.DataProxy.DataCache.GetFromCache( "UI.Menu.Popup.DailyRewardsCalendarPopup.Data" ) == typeof(DailyChallenge))
				{
					// Builds a new redirection that keeps the parent screen when OaExt returns a
					// non-null value, and otherwise starts empty.
					outOfMovesRedirect = outOfMovesRedirect.ParentScreen.OaExt() != null ?
						new OutOfMovesPanel.Redirection() { ParentScreen = outOfMovesRedirect.ParentScreen.OaExt() } :
						new OutOfMovesPanel.Redirection();
					
					// The two serialized parent screens are cached under the calendar's
					// DailyChallenge keys before the parent screen is replaced with the calendar
					// popup's.
					var redirect = outOfMovesRedirect.AddContentFor(new List<MenuModel>() {challengePanel.Model});
					
					app.DataProxy.DataCache.AddToCache( "UI.Menu.Popup.DailyRewardsCalendarPopup.ParentScreen.DailyChallenge", redirect.ParentScreen.JsonSerialized());
					app.DataProxy.DataCache.AddToCache( "UI.Menu.Popup.DailyRewardsCalendarPopup.3rdParentScreen.DailyChallenge", redirect.ParentScreen2.JsonSerialized());
					
					outOfMovesRedirect.ParentScreen = RedirectScreen.CalendarPopup.AddContentTo(redirect,redirect.RedirectType).ParentScreen;
				}
			}
			
			// With a challenge panel, this menu is popped and the panel opens with the
			// redirection, whether or not the calendar branch above changed it.
			if (challengePanel != null)
			{
				MenuPop(this, new EventArgs());
				challengePanel.Redirect( outOfMovesRedirect );
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddProgressPanel()
		{
			// The cast throws if the menu is another type. A null menu passes the cast, and the ?.
			// calls in SetPanelProperties then skip it.
			DisplayObjectContainer progressPanel = (ProgressPanelParent)this.app.GetMenu(RedirectScreen.ProgressPanelParent.ToString());
			SetPanelProperties(progressPanel);
			this.progressPanels.Add(progressPanel);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddCollectionEventPanels()
		{
			// Reads the Products field of the current collection event; the cast throws if it
			// holds another type.
			var events = (Dictionary<ProductKey, ProductCollection>)App.Module<CollectionManager>().CurrentCollectionEvent.FieldInfo["Products"];
			
			foreach (var productCollection in events)
			{
				// One entry is added to progressPanels per product, each with that product
				// collection's key.
				var collection = (CollectionEventProgressPanel) app.GetMenu(RedirectScreen.CollectionEventProgressPanel.ToString());
				collection.CollectionKey = productCollection.Value.Key;
				
				Action<CollectionEventProgressPanel.Redirection> redirection = null;
				
				// The handler detaches itself on the first come-back, so each panel pops this menu
				// at most once.
				redirection = panel =>
				{
					collection.OnComeBack -= redirection;
					MenuPop(this, new EventArgs());
				};

				collection.OnComeBack += redirection;
				progressPanels.Add(collection);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetPanelProperties(DisplayObjectContainer progressPanel)
		{
			(progressPanel as ProgressPanelParent)?.SetDefaultProgressMotivationalPanel();
			(progressPanel as ProgressPanelParent)?.SetVisibilityToNotCompleteProgress();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void ShowBuyBoosterReminderPopup()
		{
			// Async void: the buy handler does not wait for it, and only OnBoosterReminderClosed
			// reports when the popup finishes.
			var popup = (BuyBoosterReminder) app.GetMenu(RedirectScreen.BuyBoosterReminder.ToString());
			popup.Redirect(new BuyBoosterReminder.Redirection());

			await popup.OnFinish;
			ReturnFromBoosterReminder(popup.Args);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReturnFromBoosterReminder(BoosterReminderEventArgs args)
		{
			OnBoosterReminderClosed?.Invoke(args);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MenuPop(object sender, EventArgs e)
		{
			// Caches are ended before hiding, and listeners on OnLeave run only after Hide.
			EndCaches();

			Hide();

			OnLeave?.Invoke();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void BtnBuy_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// All three buttons and the screen input are locked first. isEnabled stays false only
			// after a successful purchase, so the controls remain locked while the screen closes.
			btnBuy.Clickable = false;
			btnClose.Clickable = false;
			btnPlay.Clickable = false;

			IsInputEnabled = false;
			bool isEnabled = false;

			// Show the BuyBoosterReminder screen if it's the case; its return is handled by ReturnFromBoosterReminder
			if ((bool) app.Module<ConfigModule>().FindConfigData("BuyBoosterReminderEnabled").data && app.Module<ConfigModule>().CheckBoosterReminderConditions())
			{
				this.ShowBuyBoosterReminderPopup();
				// The popup is not awaited, so the controls unlock right away while the reminder
				// is open.
				isEnabled = true;
			}
			else if (!await this.BuyStoreItem( storeItem.StoreItemKey, true ))
			{
				isEnabled = true;
			}
			else
			{
				OnBuy?.Invoke();

				// The two tracking events are sent whenever IsVip is anything other than true.
				if (this.IsVip != true)
				{
					ReporterAPI.trackADPushEvent("livesreferral_refill_bought", "{}", "{}");
					ReporterAPI.trackADPushEvent("lvlreferral_lose_progress_bought", "{}", "{}");
				}
				
				// The success confirmation is shown first, and this screen then closes through a
				// command.
				this.Redirect( ConfirmationPopup.Redirection.Successful );
				this.ExecuteCommand(nameof(Close));
			}

			btnBuy.Clickable = isEnabled;
			btnClose.Clickable = isEnabled;
			btnPlay.Clickable = isEnabled;

			IsInputEnabled = isEnabled;
		}
		#endregion
	}
}
