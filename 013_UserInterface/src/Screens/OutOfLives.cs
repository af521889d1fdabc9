/*
 * Shows the out-of-lives screen, animates a heart countdown and handles refilling lives.
 * OnAddedToStage localises text, fades in the bubble and starts the heart animations. It hooks
 * AnimateHeartNumber to every tween-engine update, where it drains a radial heart clip and counts
 * the displayed number down. It also subscribes the top-bar counters so they refresh. OnFocusIn
 * sets up the extra-lives panel. The refill tap may buy a store item first, then closes with a
 * banner or waits for the next lives change to redirect. Close fades the bubble and either hides
 * the screen or queues a TryRedirect command, and OnRemovedFromStack removes the counter
 * subscriptions.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Data;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Game.Store;
using UserInterface.MovieClips;
using Game.Tracking;
using Game.Characters.Animators;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Tracking.DataClasses;
using Game.Tutorials;
using UserInterface.Components;
using UserInterface.Redirections;
using Ixtarex.Engine;

namespace UserInterface.Screens
{
	[FastAccessProvider(false)]
	public partial class OutOfLives : UIMenu
	{
		/// <summary>
		/// Chooses the branches taken in BtnRefill_TouchTap and Close: MainMenu shows a banner and
		/// closes, while LevelIntro redirects once lives change.
		/// </summary>
		public enum OpenLocation
		{
			MainMenu,
			LevelIntro
		}
		
		public new class Redirection : UserInterface.Redirections.Redirection
		{
			/// <summary>
			/// Carries the currency type for the refill; it is readonly and set only by the
			/// constructor.
			/// </summary>
			public readonly CurrencyType LifeType;

			public Redirection(CurrencyType lifeType)
			{
				LifeType = lifeType;
			}
		}
		#region MovieClips

		public Textfield textOutOfLives = null;
		public Textfield textNextLife = null;
		public Textfield textNextLifeTime = null;
		public Textfield textContinue = null;
		public Textfield textZero = null;
		public UISwitch switchNotification = null;
		public UIButtonBuy btnRefill = null;
		public UIButton btnClose = null;
		public TemplateBg bg = null;
		public MovieClip render = null;
		public MovieClip bubble = null;
		public OutOfLivesExtraLivesPanel extraLivesPanel = null;
		public OutOfLivesHeartRefill heartRefill = null;
		public MovieClip iconHeart = null;
		public TopbarSlotSC topbarSC = null;
		public UIButton btnCloseOFT = null;
		public UIButtonBuy btnRefillOFT = null;
		
		#endregion

		#region Variables
		/// <summary>
		/// Read by BtnRefill_TouchTap only when lifeType is Kit; there it must be non-null, because
		/// RequiresPayment is read without a check.
		/// </summary>
		StoreItem storeItem;

		/// <summary>
		/// The animation controller of the current character.
		/// </summary>
		private CharacterAnimationController animationController;

		/// <summary>
		/// The currency type used to refill this menu
		/// </summary>
		private CurrencyType lifeType;

		/// <summary>
		/// Where was the OutOfLives screen opened from
		/// </summary>
		private OpenLocation openLocation = OpenLocation.LevelIntro;

		/// <summary>
		/// Check to see if the player has already bought initially, to avoid a second bundle buy (when clicking on Play)
		/// </summary>
		private bool bought = false;
		#endregion
		#region Constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		public OutOfLives(OpenLocation location, CurrencyType lifeType)
		{
			// Both values are fixed for the screen's lifetime and decide how the extra-lives
			// panel, the refill and the close behave.
			openLocation = location;
			this.lifeType = lifeType;
		}

		#endregion

		#region Event Handlers

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
		{
			base.OnFocusIn(actionArgs);

			// Runs on every focus-in, so the panel is set up again each time the screen returns to
			// the top of the stack.
			InitExtraLivesPanel();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			base.OnAddedToStage(sender, e);

			// Add continue text translation and initialize stuff
			textNextLife.SetText(ReplaceVariables(app.GetLocalisedText(textNextLife.Text())));

			// The show animation is started before the subscriptions below, so the countdown can
			// begin on the next tween update.
			StartShowAnimation();

			// XokenCount is always subscribed, while coinCount and moveCount are subscribed only
			// while HeartsFull is 0 or less. OnRemovedFromStack tests the same condition to
			// unsubscribe them.
			TopbarSC topbar = topbarSC.GetTopbarSlotSCClass().GetTopbarSCClass();
			topbar.XokenCount.OnChanged += UpdateValues;
			if(LivingSC.HeartsFull <= 0)
			{
				topbar.coinCount.OnChanged += UpdateValues;
				topbar.moveCount.OnChanged += UpdateValues;
			}

			switchNotification.OnSwitch += OnNotificationPop;
			// The switch is turned on when local notifications cannot be scheduled yet; tapping it
			// then requests permission through OnNotificationPop.
			switchNotification.SetSwitch( LocalNotificationsModule.CanScheduleLocalNotifications == false );
			
			// btnCloseOFT is visible only when the consent module says the compliance panel should
			// be shown.
			btnCloseOFT.Visible = app.ConsentModule.ShouldShowEeaLegalCompliancePanel ();
		}

		/// <summary>
		/// Initiate the Extra Lives panel depending on the situation and set it visible
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitExtraLivesPanel()
		{
			extraLivesPanel.InitializeExtraLivesPanel(lifeType, openLocation);
		}

		/// <summary>
		/// Starts the animations that play when this screen is shown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartShowAnimation()
		{
			TweenProperties tpAlpha = new TweenProperties();

			// Replaces the instance created on the line above; the tween raises autoAlpha to 1 to
			// fade the bubble in.
			tpAlpha = new TweenProperties();
			tpAlpha.autoAlpha = 1.0f;
			bubble.Tweener.AddTween(tpAlpha);

			// AnimateHeartNumber is attached to the per-frame tween update and stays attached
			// until OnAnimationSequenceEnd sees the count reach zero.
			heartRefill.StartHeartsAnimations();

			// Get ready for the heart icon animations
			OnTweenEngineUpdate += AnimateHeartNumber;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void BtnRefill_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// Only the Kit currency goes through a purchase. For a paid item, input is blocked and
			// bought is set before the await. A failed purchase restores input and stops, and a
			// free item logs an error and stops. Other currency types go straight to the redirect
			// logic.
			if (CurrencyType.Kit == lifeType)
			{
				if (storeItem.RequiresPayment)
				{
					IsInputEnabled = false;
					bought = true;

					if (!await this.BuyStoreItem( storeItem.StoreItemKey, true ))
					{
						IsInputEnabled = true;
						return;
					}
				}
				else
				{
					Log.Error( "Store item wasn't found!" );
					return;
				}
			}

			// MainMenu shows a translated top banner, closes and returns, so OnRemovedFromStage at
			// the end of this method is not reached on this path.
			if(openLocation == OpenLocation.MainMenu)
			{
				/*Text:  $lives_count_1  $lives_count_2 has been added to your Lives!  */
				string information  =  TextsModule.Xlate("$Out_of_Lives_String_146");
				Game.ModuleManager.BannerAPIModule.ShowTopBanner(0, information, default(Color), ColorUni.black, 1.5f, 4f);
				Close();
				return;
			}
			else if(openLocation == OpenLocation.LevelIntro)
			{
				Action<object> redirection = null;
				// The lambda refers to its own variable, which is why the variable is declared as
				// null first. It detaches itself on the first LivingSC change, so it acts once.
				// Without a purchase it sends the player to the level start screen. After a
				// purchase, it redirects to the home screen only when the comeback centre screen
				// is HomeScreen, closes, and one second later queues the daily bonus calendar.
				redirection = o => {
					LivingSC.OnChanged -= redirection;
					if(!bought)
					{
						this.SharedRedirect(UserInterface.Redirections.Redirection.ExtractFrom( RedirectScreen.LevelStartScreen.ToString() ) ) ;
					}else
					{
						if(app.GetComebackScreenString().FullyParsed().CenterScreen == RedirectScreen.HomeScreen.ToString())
						{
							this.SharedRedirect(Redirection.ExtractFrom( RedirectScreen.HomeScreen.ToString() ) ) ;
							Close();

							DoLater( 1f, () =>
							{
								App.CommandsController.PushCommand( () => {
									App.Module<HomeScreenModule>().ShowDailyBonusCalendarIfAvailable( false );
								} );
							} );
						}								
					}
				};
				// Subscribed before Close runs, so the lives change that follows the refill is not
				// missed.
				LivingSC.OnChanged += redirection;
				Close();
			}
			// Reached only after the LevelIntro branch; it calls the removal handler directly with
			// null arguments.
			OnRemovedFromStage( null , null );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AnimateHeartNumber()
		{
			// The clip is looked up by name on every tween update.
			MovieClip countdownRadialWheel = render.GetMovieClip("mcHeart");
			float increment = 0.01f;

			// Simulate the time runs out so check for 0 the current charge plus the increment and not just 0 the charge
			if (countdownRadialWheel.AnimationPercent - increment <= 0)
			{
				OnAnimationSequenceEnd();
			}
			else
			{
				countdownRadialWheel.AnimationPercent -= increment;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAnimationSequenceEnd()
		{
			// int.Parse throws FormatException if textZero does not hold a plain integer. The
			// displayed number drops by one on each call.
			int val = int.Parse(textZero.Text());

			textZero.SetText((val - 1).ToString());
			
			// When the value before the decrement was 1, so that 0 is now shown, the per-frame
			// hook is removed and exactly one life is added. The second argument is the negation
			// of the chat support check.
			if(val == 1)
			{
				OnTweenEngineUpdate -= AnimateHeartNumber;
				DataLogicController.ChangeLivesAmount(1, !App.Module<GotMessagesModule>().SupportsChat());

				// When the LivesCount range allows more than one life, an update flag is posted
				// and the home HUD is refreshed so it shows the new count.
				if (app.GetCurrencyRange("LivesCount").Max > 1)
				{
					app.PostData((int)Constants.DataKeys.NEED_UPDATE_DATA, true);
					app.GetHomeMenu().mcMainMenuHud.UpdateHud();
				}
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			Close();
		}

		/// <summary>
		/// Starts the bubble fade-out and closes the extra-lives panel. From the main menu, or when
		/// hearts are already full, the screen hides when the fade ends. In that case, if the
		/// comeback is the shop opened from this screen on the NEXT_HEART group, the shop toast is
		/// ended and a banner is shown. In every other case a TryRedirect command is queued
		/// instead, and no onComplete is set on the fade.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Close()
		{
			TweenProperties tpClose = new TweenProperties();
			tpClose.autoAlpha = 0;
			bubble.Tweener.AddTween(tpClose);
			extraLivesPanel.CloseExtraLivesPanel();

			if(openLocation == OpenLocation.MainMenu || LivingSC.HeartsFull > 0)
			{
				tpClose.onComplete = (object obj) => {
					Hide();
					if( app.GetComebackScreenString().FullyParsed().CenterScreen == RedirectScreen.ShopMenuScreen.ToString() &&
						( (ShopMenuScreen) app.GetMenu( RedirectScreen.ShopMenuScreen.ToString() ) ).highlightItemSource == RedirectScreen.OutOfLivesScreen.ToString() &&
						( (ShopMenuScreen) app.GetMenu( RedirectScreen.ShopMenuScreen.ToString() ) ).toSpawnShopGroup == OfferTypes.NEXT_HEART )
					{
						( (ShopMenuScreen) app.GetMenu( RedirectScreen.ShopMenuScreen.ToString() ) ).EndToastIfPresent();

						/*Text:  $lives_count_1  $lives_count_2  */
						string information  =  TextsModule.Xlate("$Out_of_Lives_String_147");
						Game.ModuleManager.BannerAPIModule.ShowTopBanner(0, information, default(Color), ColorUni.black, 1.5f, 4f);
					}
				};
			}
			else
			{
				// ExecuteTryRedirect below forwards a command with this same name.
				App.CommandsController.AddCommand(this, "TryRedirect");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnNotificationPop(object sender, EventArgs args)
		{
			// The switch animates off right away, before the permission request is made.
			switchNotification.PlaySwitchOffAnimation();
			
			LocalNotificationsModule.RequestLocalNotificationPermissions();
		}
		#endregion

		#region Properties
	 	
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateValues(object sender, EventArgs e)
		{
			// Counter changes that arrive while the screen is not loaded are ignored.
			if(this.IsLoaded())
			{
				this.topbarSC.GetTopbarSlotSCClass().GetTopbarSCClass().UpdateCountersValue();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnRemovedFromStack(ViewsStackActionArgs<Menu> actionArgs)
		{
			// Mirrors the subscriptions made in OnAddedToStage, using the same HeartsFull check to
			// decide whether to detach coinCount and moveCount.
			base.OnRemovedFromStack(actionArgs);
			
			TopbarSC updateValue = this.topbarSC.GetTopbarSlotSCClass().GetTopbarSCClass();
			updateValue.XokenCount.OnChanged -= UpdateValues;
			if(LivingSC.HeartsFull <= 0)
			{
				updateValue.coinCount.OnChanged -= UpdateValues;
				updateValue.moveCount.OnChanged -= UpdateValues;
			}
		}

		/// <summary>
		/// Exposes the close button as this menu's back-key handler object.
		/// </summary>
		public override InteractiveObject BackKeyHandler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return btnClose; }
		}

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLivesSpent(CurrencySpentArgs trackingArgs)
		{
			// The spent and income handlers both pass the item's value unchanged to
			// ChangeLivesAmount.
			DataLogicController.ChangeLivesAmount(trackingArgs.Item.Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLivesIncome(CurrencyItemIncomeArgs trackingArgs)
		{
			DataLogicController.ChangeLivesAmount(trackingArgs.Item.Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ExecuteTryRedirect(object param)
		{
			// Runs the command named TryRedirect with the given parameter through ExecuteCommand.
			this.ExecuteCommand("TryRedirect", param);
		}
	}
}
