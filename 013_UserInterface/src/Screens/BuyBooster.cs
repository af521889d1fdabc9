/*
 * A store popup for buying one booster type. When it comes on stage, it looks up the booster data,
 * the store item and any special-offer limit, and adds the limit to the "Default" inventory under
 * a key for that booster. It then fills in the texts and price, hooks up the buttons and picks a
 * buy-button redirection for each cost currency. A buy tap awaits the store purchase. On success
 * it records the purchase, runs the feature effect, then plays the hammer animation and logs the
 * currency spent. It can also turn a level that had faded to black into a win. Removal from stage
 * unhooks the handlers and arranges for a root BoosterHelper to close once the animators finish.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Game.Boosters;
using Game.DataTables;
using Game.LevelEnd;
using Game.Rewards;
using Game.Scripts;
using Game.Store;
using Game.Tracking;
using Game.Tracking.DataClasses;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game.Inventories;

namespace UserInterface.Screens
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Controls;
    using UserInterface.Components;
    using UserInterface.MovieClips;
    using UserInterface.Redirections;
    using Rewards = Game.Rewards;
    public partial class BuyBooster : UIMenu, IFastAccess
    {
        public TemplateBg bg;
        public MovieClip ray;
        public MovieClip buyBg;
        public Textfield textName;
        public Textfield textDesc;
        public Textfield textPurchase;
        public UITextField textAmount;
        public UIButtonBuy btnBuy;
        public UIButton btnClose;
        public UIButton btnCloseOFT;
        public MovieClip render;
        public TopbarSlotSC topbarSC;

        /// <summary>
        /// This is set by both constructors. It selects the booster data, the store item, the
        /// special-offer row and the inventory limit key.
        /// </summary>
        public readonly BoosterType BoosterType;
        
        /// <summary>
        /// The new modifier hides a base member that has the same name. The type property can be
        /// set publicly but read only inside this class, and only the constructor stores it.
        /// </summary>
        public new class BuyBoosterRedirection : Redirection
        {
            public BoosterType type { set; private get; }

            public BuyBoosterRedirection(BoosterType type)
            {
                this.type = type;
            }
        }
        
        /// <summary>
        /// Holds the result of the most recent purchase attempt. StartShowAnimation reads it to
        /// decide whether render is shown and the hammer animation plays.
        /// </summary>
        private bool bought = false;
        /// <summary>
        /// Given only by the two-argument constructor. After every purchase attempt it is set
        /// enabled again, if it is present.
        /// </summary>
        private UIMenu boosterHelperUI;
        private EmbeddedAnimatorComponent hammerAnimator;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #region IFastAccess Members

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch ((TokensToPowerSets)token)
            {
                //@BEGIN_TOKEN_SWITCH@
                case TokensToPowerSets.aaw: this.bg = (TemplateBg)value; break;
                case TokensToPowerSets.aax: this.ray = (MovieClip)value; break;
                case TokensToPowerSets.aay: this.buyBg = (MovieClip)value; break;
                case TokensToPowerSets.aaz: this.textName = (Textfield)value; break;
                case TokensToPowerSets.aba: this.textDesc = (Textfield)value; break;
                case TokensToPowerSets.abb: this.textPurchase = (Textfield)value; break;
                case TokensToPowerSets.abc: this.textAmount = (UITextField)value; break;
                case TokensToPowerSets.abd: this.btnBuy = (UIButtonBuy)value; break;
                case TokensToPowerSets.abe: this.btnClose = (UIButton)value; break;
                case TokensToPowerSets.abf: this.btnCloseOFT = (UIButton)value; break;
                case TokensToPowerSets.abg: this.render = (MovieClip)value; break;
                case TokensToPowerSets.abh: this.topbarSC = (TopbarSlotSC)value; break;
                //@END_TOKEN_SWITCH@
            }
        }
        #endregion
        
        /// <summary>
        /// Replaced after every purchase attempt with storeItem.CreateReward(), whether or not the
        /// purchase succeeded. It is null until the first attempt.
        /// </summary>
        public Rewards.IReward SuccessfullyBoughtItem { get; private set; }

        /// <summary>
        /// Returning false lets the game keep running underneath this popup.
        /// </summary>
        public override bool PausesGame
        {
            get { return false; }
        }
        
        private GameLogic gameLogic
        {
            // NoInlining stops the JIT from inlining this getter. Each access reads
            // GameGlobals.gGame.gameLogic again and does not keep its own copy.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GameGlobals.gGame.gameLogic; }
        }

        /// <summary>
        /// Assigned in OnAddedToStage. SetRedirections and the buy handler both dereference it, so
        /// they depend on that method having run first.
        /// </summary>
        private StoreItem storeItem;
        
        public BuyBooster(BoosterType boosterType)
        {
            this.BoosterType = boosterType;
            
            __FastAccessMap = IFastAccessHelpers.CreateMap(__FastAccessMap, base.GetType());
        }

        public BuyBooster(BoosterType boosterType, UIMenu boosterHelperUI)
        {
            BoosterType = boosterType;
            this.boosterHelperUI = boosterHelperUI;
            
            __FastAccessMap = IFastAccessHelpers.CreateMap(__FastAccessMap, base.GetType());
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            ChildrenInit();
            
            var boosterBase = BoosterDatabase.Get().GetBooster(BoosterType);
            var boosterDataTable = TableUtils.GetDataTable<BoostersDataTable>();
            storeItem = StoreItemDatabase.Get().GetStoreItem(BoosterType);
            ResSpecialOffer specialOfferData = boosterDataTable.GetSpecialOfferData((int)BoosterType);
            
            // The special offer's limit is used if a row exists. Otherwise the generic bundle
            // quantity is cast to uint. For example, an offer with Limit 5 gives 5 no matter what
            // the constant is.
            uint limitValue = (specialOfferData != null)
                ? specialOfferData.Limit
                : (uint)GameConstants.BOOSTERS_BUNDLE_QUANTITY_VALUE;
            Inventory inventory = InventorySystemManager.Get().GetUserInventory("Default");

            // Each booster type gets its own inventory key, offset from a shared base. A booster
            // whose enum value is 3 uses STORE_BUYBOOSTER_LIMIT + 3.
            inventory.AddItem(InventoryConstants.STORE_BUYBOOSTER_LIMIT + (int)BoosterType, limitValue);
            
            topbarSC.topbar_money.SetVisible(false);

            // The hammer animator must be the component at index 0 of render. Its event handler is
            // registered here and removed in OnRemovedFromStage.
            hammerAnimator = (EmbeddedAnimatorComponent)render.GetComponentByIndex(0);
            hammerAnimator.AddEventHandler(HammerAnimator_EventHandlers);
            
            render.Visible = false;

            // If the booster is not found, the price is hidden and everything below is skipped:
            // the texts, the button handlers, the redirections and the feature info.
            if (boosterBase == null)
            {
                HidePrice();
                return;
            }

            textName.SetHTML(Localization.Get(boosterBase.Name));
            
            textDesc.SetHTML(Localization.Get(boosterBase.LongDesc));
            textPurchase.SetHTML(Localization.Get("/UI/Generic/ConfirmPurchase"));

            btnBuy.SetPrice(Localization.Get(storeItem.GetCurrencyButtonText()));
            // A currency id is passed only for virtual-currency items. Any other item passes null.
            btnBuy.SetCurrencyId(storeItem.IsVirtualCurrency ? (int?)storeItem.VirtualCurrencyId : null);
            // Both close buttons share one handler. All three subscriptions are removed again in
            // OnRemovedFromStage.
            btnBuy.TouchTap += BtnBuy_TouchTapAsync;
            
            btnClose.SetText(Localization.Get("/UI/Match_3/Generic/13064"));
            btnClose.TouchTap += BtnClose_TouchTap;

            btnCloseOFT.SetText(Localization.Get("/UI/Match_3/StorePopup/13127"));
            btnCloseOFT.TouchTap += BtnClose_TouchTap;

            // <$VALUE> is replaced by the limit, so a limit of 3 puts "3" into the localized
            // amount text.
            textAmount.SetHTML(Localization.Get("/UI/Match_3/StorePopup/13192").Replace("<$VALUE>", $"{limitValue}"));

            SetRedirections();
            
            FeatureUIUtils.ShowUnlockFeatureInfo(this, typeof(BoosterType), BoosterType);
        }

        /// <summary>
        /// Walks every cost entry of the store item and gives btnBuy a redirection that matches
        /// that entry's currency. Gold gets a soft-buy redirection and games get a free-games
        /// redirection. Any other currency gets a pack redirection if a pack offer exists for it,
        /// and a hard-buy redirection otherwise. If there are several cost entries, SetRedirection
        /// is called once for each, in cost order. SuccessfullyBoughtItem is passed with whatever
        /// value it has at this moment.
        /// </summary>
        private void SetRedirections()
        {
            foreach (StoreItem.CurrencyVariable currencyVariable in storeItem.cost)
            {
                switch (currencyVariable.currencyId)
                {
                    case GameConstants.CURRENCY_SROWID_GOLD:
                        btnBuy.SetRedirection(new SoftBuyRedirection(storeItem, SuccessfullyBoughtItem) { isBuyButton = true } );
                        break;
                    case GameConstants.CURRENCY_SROWID_GAMES:
                        btnBuy.SetRedirection(new BuyFreeGamesRedirection(SuccessfullyBoughtItem, storeItem.Id));
                        break;
                    default:
                        if (InventoryHelper.HasPackOffer(currencyVariable.currencyId))
                        {
                            var currencyType = currencyVariable.currencyId.GetCurrencyType();
                            // Registers a callback for ViewChangeType.On. The callback replaces
                            // the pack redirection with a DisabledObjectRedirection and passes
                            // null to clear that redirection's hierarchy addition.
                            btnBuy.SetRedirection(new BuyPackRedirection(currencyType, storeItem.Id))
                                .SetHierarchyAddition(() =>
                                {
                                    btnBuy.SetRedirection(new DisabledObjectRedirection())
                                        .SetHierarchyAddition(null);
                                }, ViewChangeType.On);
                        }
                        else
                        {
                            btnBuy.SetRedirection(new BuyHardRedirection(storeItem, SuccessfullyBoughtItem) { isBuyButton = true });
                        }
                        break;
                }
            }
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            // Converts the parent's top-right corner, (ParentWidth, 0), into content coordinates
            // and places the top bar there. With a parent width of 1080, the point (1080, 0) is
            // converted.
            Vector2 v = (Vector2)base.ParentToContentPoint(new Vector2(base.ParentWidth, 0u));
            this.topbarSC.SetX(v.x);
            this.topbarSC.SetY(v.y);
        }

        /// <summary>
        /// BUY_BOOSTERS_HAMMER hides all of render's descendants. BUY_BOOSTERS_HAMMER_RESET stops
        /// the animation that is currently playing, hides the animator's children and hides render
        /// itself.
        /// </summary>
        private void HammerAnimator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            if (e.Name == "BUY_BOOSTERS_HAMMER")
            {
                render.SetVisibleChildrenRecursive(false);
            }
            
            if (e.Name == "BUY_BOOSTERS_HAMMER_RESET")
            {
                hammerAnimator
                    .StopAnimation(hammerAnimator.GetCurrentAnimationName())
                    .SetVisibleChildren(false);

                render.Visible = false;
            }
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            hammerAnimator.RemoveEventHandler(HammerAnimator_EventHandlers);
            btnBuy.TouchTap -= BtnBuy_TouchTapAsync;
            btnClose.TouchTap -= BtnClose_TouchTap;
            btnCloseOFT.TouchTap -= BtnClose_TouchTap;
            
            var eventManager = GA.API<IEventManager>();
            // A one-time subscription keyed to this popup. When the menu animators finish, a root
            // BoosterHelper, if there is one, has IsRedirectedMenu cleared and is then closed
            // through its close handler with null arguments.
            eventManager.SubscribeOnce<UIMenuAnimatorsFinishedEventArgs, BuyBooster>((e, arg2) =>
            {
                var boosterHelper = FindRootScreen<BoosterHelper>();
                if (boosterHelper != null)
                {
                    boosterHelper.IsRedirectedMenu = false;
                    boosterHelper.BtnClose_TouchTap(null, null);
                }
            }, this);
            
            FeatureUIUtils.HideUnlockFeatureInfo(this);
        }

        /// <summary>
        /// All of sprite's children are hidden first. Render is shown only after a successful
        /// purchase, and only then is the hammer animation started. The reset animation is
        /// requested afterwards in every case.
        /// </summary>
        private void StartShowAnimation()
        {
            sprite.SetVisibleChildren(false);
            
            render.Visible = bought;
            
            if (bought)
            {
                hammerAnimator.SetVisibleChildrenRecursive(true);
                hammerAnimator.Play("BUY_BOOSTERS_HAMMER");
            }

            hammerAnimator.Play("BUY_BOOSTERS_HAMMER_RESET");

            FeatureUIUtils.ToggleFeature(this, true);
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            Close();
        }

        private void PlayBuySound()
        {
            GameGlobals.gGame.GetSoundManager().Play("Coins_Payment");
            GameGlobals.gGame.GetAnalytics().LogUserBalance();
        }

        /// <summary>
        /// async void means the awaited purchase cannot be observed by the caller. Everything after
        /// the await runs when BuyAsync completes. A purchase is only booked on success, but the
        /// level-state handling and the re-enabling of the helper run after every attempt.
        /// </summary>
        private async void BtnBuy_TouchTapAsync(object sender, TouchEventArgs touchEvent)
        {
            bought = await storeItem.BuyAsync(true, GameConstants.ITEM_BUY_LIMIT_INFINITE);
            SuccessfullyBoughtItem = storeItem.CreateReward();
            
            if (bought)
            {
                //update the user skills based on this purchase
                UpdateSkillsCharacterBasedOnBooster();
                
                // The purchase is recorded under the store item's Id.
                PersistentDataManager.Get<StoreDataManager>(PersistentDataType.StoreData)
                    .ProcessPurchaseForItem(storeItem.Id);
                
                // The indicator, the render, the hammer animation, the sound and the box log wait
                // until the feature trigger completes. The currency log below does not wait for
                // it.
                FeatureUIUtils.TryTriggerFeature(this, playFx: true).OnComplete(() =>
                {
                    IndicatorsManager.GetIndicatorManager("TopBarIndicators").AddIndicator("Hard Currency", "");
                    render.SetVisible(true);
                    StartShowAnimation();
                    PlayBuySound();
                    GameGlobals.gGame.GetAnalytics().LogBox(ref storeItem);
                });

                // Only the first cost entry is logged. A currency id equal to
                // (int)CurrencyType.GOLD is logged as GOLD, and any other id is logged as GEM.
                // This requires cost to have at least one entry.
                int currency = storeItem.cost[0].currencyId;
                var currencyType = currency != (int)CurrencyType.GOLD ? CurrencyType.GEM : CurrencyType.GOLD;
                var currencySpent = new CurrencySpentArgs(currencyType, (int)storeItem.cost[0].value,
                    "BOOSTER", ((BoosterType)storeItem.itemId).ToString());
                GA.API<ITracking>().LogGenericEvent(SupportedAnalyticsTypes.CurrencySpent, currencySpent);
            }
            
            // A level that is waiting in AFTER_LEVEL_FADED_TO_BLACK is resumed and marked WIN. A
            // fade-out event then carries the resolved level-end sequence, which is null if that
            // sequence is not a WinSequence.
            if (gameLogic.CurrentLevelStatus.state == LevelState.AFTER_LEVEL_FADED_TO_BLACK)
            {
                gameLogic.Resume();
                gameLogic.CurrentLevelStatus.state = LevelState.WIN;

                var eventManager = GA.API<IEventManager>();
                var win = ServiceLocator.Instance.Resolve<LevelEndSequence>() as WinSequence;
                eventManager.SendEventImmediately(new FadeToBlackOutEventArgs() { Sequence = win });
            }

            if (boosterHelperUI != null)
            {
                boosterHelperUI.IsEnabled = true;
            }
        }

        private void OnLevelEnding(LevelEndSequence sequence)
        {
            Close();
        }

        /// <summary>
        /// The popup is popped only if it is the top view, so a repeated close or a late close does
        /// not remove some other view.
        /// </summary>
        private void Close()
        {
            if (ViewStack.Current is BuyBooster)
            {
                ViewStack.Pop();
            }
        }

        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnFocusIn(actionArgs);
            // The handlers are nested. The btnBuy handler is registered only after btnClose's
            // animation finishes. It restores the game state only if a level status exists, camera
            // movement is not allowed, and no power-up is waiting to open. In that case it
            // re-enables the pause menu and handles the booster menu, then resumes the camera
            // after a 1.5 interval appended to the sprite's tweener.
            btnClose.SetMovieClipEventHandler("OnAnimFinished", delegate(object a)
            {
                btnBuy.SetMovieClipEventHandler("OnAnimFinished", delegate(object a)
                {
                    LogsUtils.PrintMessage("0000000000000000000000 INSIDE");
                    //when the purchase has been made and the animations are done, restore the game logic state
                    if (GameGlobals.gGame.gameLogic.CurrentLevelStatus != null && !this.gameLogic.AllowCameraMovements && GameGlobals.gGame.gameLogic.CurrentLevelStatus.needOpenPowerUp == null)
                    {
                        IngameHUD ingameHUD = this.FindIngameHUD();
                        if (ingameHUD != null)
                        {
                            ingameHUD.DisablePauseMenu(false);
                            // The assignment expression sets BoosterMenu.IsEnabled to false, and
                            // that same false is what gets passed to DisableBoosterMenu.
                            ingameHUD.DisableBoosterMenu(ingameHUD.BoosterMenu.IsEnabled = false);
                        }

                        this.sprite.DOGetTweener().AppendInterval(1.5f)
                            .AppendCallback(() => { this.gameLogic.ResumeCameraAfterForwardCamp(); });
                    }
                });
            });
        }

        /// <summary>
        /// The back key is mapped to btnClose, so pressing back closes the popup.
        /// </summary>
        public override InteractiveObject BackKeyHandler
        {
            get { return this.btnClose; }
        }
    }
}
