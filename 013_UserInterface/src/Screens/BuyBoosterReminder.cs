/*
 * A reminder popup that offers boosters the player has none of. When it comes on stage it shows an
 * overlay and keeps the sprite disabled. It builds the list of boosters from tutorial data and the
 * "Session" inventory. If the list is empty it closes straight away. Otherwise it shows one icon
 * for each listed booster and fills in the texts. Close reports the booster, the buy flag and the
 * chosen type through the constructor's callback. Activate sets the buy fields and closes without
 * popping the view stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game;
using Game.Boosters;
using Game.DataTables;
using Game.Rewards;
using Game.Scripts;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Game.Inventories;

namespace UserInterface.Screens
{
    using Ixtarex.Aspects;
    using UserInterface.Components;
    using UserInterface.MovieClips;
    using UserInterface.Redirections;

    public class BuyBoosterReminder : UIMenu, IFastAccess
    {
        public TemplateBg bg;
        public MovieClip buyBg;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textName;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textDesc;
        public IconCurrencies booster_discoball;
        public IconCurrencies booster_bomb;
        public IconCurrencies booster_rocket;
        public UIButton btnActivate;
        public UIButton btnClose;
        public MovieClip render;
        public MovieClip shadowMickey;
        public MovieClip shadowBooster;

        #region IFastAccess Members

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch ((TokensToPowerSets)token)
            {
                //@BEGIN_TOKEN_SWITCH@
                case TokensToPowerSets.acg: this.bg = (TemplateBg)value; break;
                case TokensToPowerSets.ach: this.buyBg = (MovieClip)value; break;
                case TokensToPowerSets.aci: this.textName = (Ixtarex.Engine.UI.Flash.Text.Textfield)value; break;
                case TokensToPowerSets.acj: this.textDesc = (Ixtarex.Engine.UI.Flash.Text.Textfield)value; break;
                case TokensToPowerSets.ack: this.booster_discoball = (IconCurrencies)value; break;
                case TokensToPowerSets.acl: this.booster_bomb = (IconCurrencies)value; break;
                case TokensToPowerSets.acm: this.booster_rocket = (IconCurrencies)value; break;
                case TokensToPowerSets.acn: this.btnActivate = (UIButton)value; break;
                case TokensToPowerSets.aco: this.btnClose = (UIButton)value; break;
                case TokensToPowerSets.acp: this.render = (MovieClip)value; break;
                case TokensToPowerSets.acq: this.shadowMickey = (MovieClip)value; break;
                case TokensToPowerSets.acr: this.shadowBooster = (MovieClip)value; break;
                //@END_TOKEN_SWITCH@
            }
        }
        #endregion
        /// <summary>
        /// Invoked on every Close, including the immediate close when no booster qualifies. It may
        /// be null.
        /// </summary>
        private Action<BoosterReminderEventArgs> onClosed;
        private List<BoosterType> boosterTypes;
        /// <summary>
        /// Activate does nothing while this has no value. It is reported as Booster in the close
        /// event args.
        /// </summary>
        private BoosterType? currentBooster;
        private BoosterType buyBoosterType;
        /// <summary>
        /// Only the activate handler sets this and buyBoosterType. Until then the args report false
        /// and the default enum value.
        /// </summary>
        private bool buyBooster;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        
        public BuyBoosterReminder(Action<BoosterReminderEventArgs> onClosed)
        {
            this.onClosed = onClosed;
            // The list starts empty. InitBoosters only appends to it.
            boosterTypes = new List<BoosterType>();
            
            __FastAccessMap = IFastAccessHelpers.CreateMap(__FastAccessMap, base.GetType());
        }

        /// <summary>
        /// Init boosters to show based on Inventory and TutorialDataTable data
        /// </summary>
        private void InitBoosters()
        {
            TutorialsDataTable tutorialData = TableUtils.GetDataTable<TutorialsDataTable>();
            Inventory inventory = InventorySystemManager.Get().GetUserInventory("Session");
            
            foreach (var value in Enum.GetValues(typeof(BoosterType)))
            {
                BoosterType booster = (BoosterType)value;
                
                // Retrieve tutorial data to check if the current booster has been skipped
                ResTutorialData resTutorialData = tutorialData.GetResTutorialData((int)booster);
                // A booster whose tutorial was marked skipped is never offered. A missing tutorial
                // row does not exclude the booster.
                if (resTutorialData != null && resTutorialData.Skipped)
                {
                    continue;
                }
                
                // Retrieve booster amount from Session Inventory
                uint boosterAmount = inventory.GetItemAmountInt((uint)booster);

                // DoubleWas is never added, whatever its amount. Every other booster is added only
                // when its session amount is 0. For example, an amount of 2 leaves it out and an
                // amount of 0 adds it.
                switch (booster)
                {
                    case BoosterType.DoubleWas:
                        break;
                    default:
                        if (boosterAmount != 0)
                            break;

                        // Booster amount is 0, add the booster
                        boosterTypes.Add(booster);
                        break;
                }
            }
        }

        private void BtnActivate_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (currentBooster != null)
            {
                buyBoosterType = currentBooster.Value;
                buyBooster = true;
                // Passing false makes Close skip ViewStack.Pop. The choice is only reported
                // through onClosed.
                Close(false);
            }
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            ChildrenInit();
            OverlayUtils.ShowOverlay(this.bg, GameConstants.BOOSTER_REMINDER_OVERLAY_APPEAR_TIME, GameConstants.BOOSTER_REMINDER_ALPHA_VALUE);
            
            // The sprite stays disabled until a show animation finishes or focus is gained, so
            // taps are blocked until then.
            sprite.SetEnabled(false);

            // Init boosters to show, based on not having the booster in inventory and not having been skipped in tutorial
            InitBoosters();
            // With nothing to offer, Close runs with popping enabled and the method returns before
            // any icons or texts are set.
            if (boosterTypes.Count == 0)
            {
                Close();
                return;
            }

            int index = 0;
            // Icons are matched to BoosterType values by position in Enum.GetValues order, which
            // is ascending underlying value. The first value uses booster_discoball, the second
            // booster_bomb and the third booster_rocket.
            IconCurrencies[] boosters = {booster_discoball, booster_bomb, booster_rocket};
            foreach (BoosterType booster in Enum.GetValues(typeof(BoosterType)).Cast<BoosterType>())
            {
                IconCurrencies hammer = boosters[index];

                // Each icon is first shown and disabled, then hidden if its booster is not
                // offered. The icons are enabled again in the animation callbacks.
                hammer.SetVisible(true);
                hammer.SetEnabled(false);

                if (!boosterTypes.Contains(booster))
                {
                    hammer.SetVisible(false);
                }

                index++;
            }

            textName.FitText(Localization.Get("/UI/Match_3/LevelDialogs/13287"), null);
            textDesc.FitText(Localization.Get("/UI/Match_3/LevelDialogs/13288"), null);
            btnActivate.SetText(Localization.Get("/UI/Match_3/LevelDialogs/13285"));
            btnClose.SetText(Localization.Get("/UI/Match_3/Generic/13064"));

            // Play sound
            GameGlobals.gGame.GetSoundManager().Play("BoosterReminder_Show");
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            base.OnResize(sender, e);
        }

        private void StartShowAnimation()
        {
            // When LevelFailedIn finishes, the sprite and all three icons are enabled again.
            AnimationUtils.PlayAnimation(sprite, "LevelFailedIn", GameConstants.GENERAL_ANIMATION_SPEED_IN, 
                delegate
                {
                    sprite.SetEnabled(true);
                    booster_discoball.SetEnabled(true);
                    booster_bomb.SetEnabled(true);
                    booster_rocket.SetEnabled(true);
                });
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            Close();
        }

        private void Close(bool showHideAnimation = true)
        {
            // Popping happens only when this popup is on top and the animated close was requested.
            // The callback below runs in either case.
            if (ViewStack.Current is BuyBoosterReminder && showHideAnimation)
            {
                ViewStack.Pop();
            }

            var eventArgs = new BoosterReminderEventArgs
            {
                Booster = currentBooster,
                BuyBooster = buyBooster,
                BuyBoosterType = buyBoosterType
            };

            onClosed?.Invoke(eventArgs);
        }

        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnFocusIn(actionArgs);
            // The sprite is enabled straight away on focus, and enabled again when the
            // in-animation finishes, along with the icons.
            sprite.SetEnabled(true);
            
            AnimationUtils.PlayAnimation(sprite, "LevelFailedIn", GameConstants.GENERAL_ANIMATION_SPEED_IN, 
                delegate
                {
                    sprite.SetEnabled(true);
                    
                    booster_discoball.SetEnabled(true);
                    booster_bomb.SetEnabled(true);
                    booster_rocket.SetEnabled(true);
                }
            );
        }
        
        public override InteractiveObject BackKeyHandler
        {
            get { return this.btnClose; }
        }

        #region Animations
        /// <summary>
        /// Deselection moves the object to its "deselected" frame and removes its SetSelected
        /// handler. A selected result leaves it unchanged.
        /// </summary>
        private void OnSelectCompleted(GameObject gameObject, bool selected)
        {
            if (!selected)
            {
                gameObject.GotoAndStop("deselected");
                gameObject.RemoveMovieClipEventHandler("SetSelected");
            }
        }
        #endregion
    }
}
