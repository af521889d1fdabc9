/*
 * Heart reward modal. On add it records whether the hidden hero heart was visible, sets the texts,
 * hides that heart, pauses regeneration and sets up the character fades as the heart info screen
 * does. Tapping close subscribes once to the heart UI screen's close event, plays the out
 * transition, disposes the character and closes the heart UI. StartHideAnimation runs only when
 * that close event arrives. It builds a heart gift reward and a tween sequence that hides the HUD
 * and then shows either the campaign map or the HUD, while the cure and heart-lack transaction
 * states decide which transactions are queued and which offer step is added.
 */
namespace UserInterface.Screens
{
    using System;
    using System.Collections.Generic;

    using Ixtarex.Aspects;

    using Buttons;

    using Components;

    using Ixtarex.Engine;
    using Ixtarex.Engine.UI;
    using Ixtarex.Engine.UI.Animation;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Text;

    using Game.Characters.Animators;
    using Game.DataTables;
    using Game.Rewards;
    using Screens;


    using MovieClips;
    using Game.Characters;
    using Ixtarex.Engine.UI.Flash.Geom;


    public class HeartReward : UIMenu, IFastAccess
    {
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;
        public TopbarSlotLife life;
        public MovieClip render;
        public UIButton btnClose;

        private CharacterAnimationController animController;
        private List<object> fadeObjects;

        /// <summary>
        /// Visibility of the hidden hero heart when the screen was added, read before
        /// StartCharacterChangeAnimation clears it.
        /// </summary>
        private bool isHiddenBefore;

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            isHiddenBefore = HeartManager.Instance.IsHiddenHeroHeartVisible;

            textTitle.Text = Localization.Get("UI_HEART_REWARD_TITLE");
            textDesc.Text = Localization.Get("UI_HEART_REWARD_DESC");

            btnClose.TouchTap += BtnClose_TouchTap;
            
            StartCharacterChangeAnimation();
            StartShowAnimation();

            btnClose.SetRedirection(btnClose);
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            btnClose.TouchTap -= BtnClose_TouchTap;
        }

        private async void StartCharacterChangeAnimation()
        {
            HeartSystemManager.Instance.PauseRegeneration();

            // The hidden hero heart is hidden while this screen shows; the hide sequence sets it
            // visible again if any hero heart is empty.
            if (HeartManager.Instance.IsHiddenHeroHeartVisible)
                HeartManager.Instance.IsHiddenHeroHeartVisible = false;

            animController = CharacterManager.Instance.GetCharacterInstance(HeartManager.Instance.ShownHeroName);

            animController.Controller.OnAnimationLoop += (command, asset, id)=> 
            {
                Console.PrintError(command+ " "+ asset.name+" "+id);
            };

            animController.Controller.OnCommandEnded += (command, id) =>
            {
                Console.PrintError(command + " " + id);
            };

            animController.StartCommand("Pasar");

            fadeObjects = new List<object>();

            using (List<GameObject>.Enumerator enumerator = new List<GameObject>(animController.gameObject.Descendants).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    GameObject current = enumerator.Current;
                    if (!(current.GetComponent(typeof(ConstraintComponent)) is ConstraintComponent))
                    {
                        MaterialComponent materialcomponent = current.GetComponent<MaterialComponent>();
                        if (materialcomponent != null)
                        {
                            if (materialcomponent.material != null)
                            {
                                MaterialTintFadeActionComponent fadeComponent = new MaterialTintFadeActionComponent();
                                fadeComponent.Initialize(materialcomponent.material, 10.0f, 1.0f, new Vector3(0.0f, 0.0f, 0.0f));
                                fadeComponent.SetCurveType(Easing.Type.Lineal);
                                fadeObjects.Add(fadeComponent);

                                current.AddComponent(fadeComponent);
                            }
                        }
                    }
                }
            }
        }

        private void StartShowAnimation()
        {
            var hideWait = new Wait();

            foreach (MaterialTintFadeActionComponent tintFadeComponent in fadeObjects)
            {
                tintFadeComponent.RegisterOnFinishCallback(() => 
                {
                    if (!hideWait.Finished)
                        hideWait.Finish();
                },1);
            }
        }

        void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Removing before adding keeps a single subscription if the button is tapped twice
            // before the heart screen closes.
            HeartUIScreen.Instance.OnMenuClosed -= OnHeartMenuClosed;
            HeartUIScreen.Instance.OnMenuClosed += OnHeartMenuClosed;
            
            Transition.Do(OutMenus(), .2f);
            animController.Dispose();

            HeartUIScreen.Instance.Close();
        }

        /// <summary>
        /// One-shot handler: it unsubscribes before starting the hide animation.
        /// </summary>
        private void OnHeartMenuClosed()
        {
            HeartUIScreen.Instance.OnMenuClosed -= OnHeartMenuClosed;
            StartHideAnimation();
        }

        /// <summary>
        /// One-shot map-ready handler, registered in the map branch of the hide sequence; it
        /// finalizes pending transactions once the map menu is ready.
        /// </summary>
        private void OnMapMenuReady()
        {
            ManagerScreenMapCampaign.Singleton.OnMenuReady -= OnMapMenuReady;
            TransactionManager.Instance.FinalizeAndShowPopup();
        }

        private void StartHideAnimation()
        {
            // Cure and shop states are read once, before any transactions are queued below, and
            // captured by the nested function and the tweens.
            bool CureAllFree = (CampaignTransaction.Instance.CureTransaction.StepToReceive == ECureStep.FreeAll);
            bool CureAllPayed = (CampaignTransaction.Instance.CureTransaction.StepToReceive == ECureStep.CureAll);

            bool shopVisited = (LevelDesignManager.Instance.CurrentLevel as LevelPackage).HeartLackVisited;

            // Gift reward used by CloseFeedbackWasOffer. Its icon is a 210 by 200 region of
            // icon_vida.png, drawn at half scale.
            QuantifiedReward heartReward = new QuantifiedReward();
            heartReward.AmountAudioId = Game.Audio.Audio.RTPCID_SFX_HEART_REFILL_COUNTER;
            heartReward.AmountCustom = Game.LevelDesign.Packages.Utils.HeartLackSiblingPackage.AmountReward;
            heartReward.Name = Localization.Get("UI_GENERAL_LIFE_GIFT_NAME");
            heartReward.ForceGetRewardAnim = true;
            Sprite sprite = new Sprite();
            sprite.Spritesheet = "Textures/UI/GUI/icon_vida.png";
            sprite.Position = new Rectangle(0, 0, 420f / 2, 400f / 2);
            sprite.Scale = new Vector2(0.5f, 0.5f);
            heartReward.Icon = sprite;

            IMenu close = null;

            HeartManager.Instance.NoOffered = false;

            Tweener sequence = Timeline.CreateSequence();

            // Step 1: Hide all HUD
            sequence.Add(HideAllHUD());
            // Step 2: Transition from Heart modal to Map modal (and RewardContainer)
            sequence.Add(new FloatTween
            {
                Value     = 0,
                TargetValue = 0,
                Delay       = 1.2f, // Normally HUD out (1s) + 0.2s wait
                IgnoreTimeScale = true,
                Duration     = HeartManager.Instance.IsAllHeartsInfiniteSecs() ? 0 : 1f, // Send 0 to avoid system to wait 1 second
                TweenCallback = (value) => 
                {
                    // In the tween callback, an empty hero heart forces the hidden heart visible,
                    // the shown hero is updated unless all hearts have infinite seconds, and
                    // pending transactions are finalized.
                    if (HeartManager.Instance.IsAnyHeroHeartEmpty())
                        HeartManager.Instance.ForceSetHiddenHeroHeartVisibility(true);

                    if (!HeartManager.Instance.IsAllHeartsInfiniteSecs())
                        HeartManager.Instance.UpdateShownHero();

                    TransactionManager.Instance.FinalizeAndShowPopup();
                },
                OnCompleteHandler = () =>
                {
                
                    // The close guard limits CloseWindow to a single call.
                    if (close == null)
                        close = ScreenLayoutBaseHandler.Instance.CloseWindow(addTransition: false, callCloseAnimation: false);

                    void AfterTransactionFinalized() => TransactionManager.Instance.FinalizeAndShowPopup();

                    // Hearts are hidden first. Unless all are infinite, an empty hero heart then
                    // gets its regen time revealed with a shake; otherwise normal visibility is
                    // restored.
                    HeartManager.Instance.HideHeroHeartsManual();

                    if (!HeartManager.Instance.IsAllHeartsInfiniteSecs())
                    {
                        if (HeartManager.Instance.IsAnyHeroHeartEmpty())
                        {
                            HeartManager.Instance.RevealAvailableRegenTime();
                            HeartManager.Instance.ShakeAndReveal();
                        }
                        else
                            HeartManager.Instance.RetrieveHeartsVisibility();
                    }
                    HeartManager.Instance.UpdateShownHero();

                    Wait regenTimeWait    = new Wait();
                    bool mapActivated = false;

                    // Chapter1 maps to "FIRST" and any other location to "SECOND", giving the
                    // screen name MapFIRSTNoPopup or MapSECONDNoPopup.
                    string map = (LevelDesignManager.Instance.CurrentLevel as LevelPackage).Location == Level.Location.Chapter1 ? "FIRST" : "SECOND";

                    // Elapsed regeneration is checked only when the hidden heart is not visible
                    // and no cure step is pending; otherwise mapActivated stays false and the HUD
                    // branch runs.
                    if (!HeartManager.Instance.IsHiddenHeroHeartVisible && !CureAllFree && !CureAllPayed)
                        mapActivated = HeartManager.Instance.RegenerationTimeElapsed();

                    // The map is shown only if regeneration activated it and the current map is
                    // completed. Hiding the named map screen finishes regenTimeWait, and
                    // OnMapMenuReady later finalizes transactions.
                    if (mapActivated && CampaignManager.Instance.CurrentMapCompleted)
                    {
                        ScreenPlacementManager.Instance.OnScreenHiddenNotify(() =>
                        {
                            AddIfVisible(regenTimeWait);
                        }, "Map" + map + "NoPopup");

                        ManagerScreenMapCampaign.Singleton.OnMenuReady -= OnMapMenuReady;
                        ManagerScreenMapCampaign.Singleton.OnMenuReady += OnMapMenuReady;

                        sequence.Add(new FloatTween
                        {
                            Value     = 0,
                            TargetValue = 0,
                            Duration     = 0.1f,
                            Delay     = 0.5f,
                            AutomaticStart = false,
                            OnCompleteHandler = () =>
                            {

                            }
                        });

                        UserManager.Instance.CurrentUser.FramingMapPosition = false;
                        ManagerScreenMapCampaign.Singleton.Show();
                    }
                    else
                    {
                        // Step 3: Show GUI
                        HUDScreen.Instance.Show();

                        // OnNoWaitsNeeded invokes its callback at once, so transactions are
                        // finalized right after the HUD is shown.
                        OnNoWaitsNeeded(() => AfterTransactionFinalized());
                    }

                    // Finishes a wait only if it exists, was not interrupted and is not already
                    // finished, so a wait is never finished twice.
                    void AddIfVisible(Wait wait)
                    {
                        if (wait != null && !wait.interrupted && !wait.Finished)
                            wait.Finish();
                    }                
                }
            });
            
            // Pre-transaction step for the heart-lack offer. It acts only when no cure step is
            // pending, the shop was not visited and the heart-lack step is FreeCustom. It queues a
            // reward screen transaction, opens GetReward for the gift, ties the reward's
            // animation-performed callback to a Wait, and registers a finalization that clears
            // NoOffered and closes the window at ZIndex + 1.
            void CloseFeedbackWasOffer(IMenu closedMenu)
            {
                if (!CureAllPayed && !CureAllFree && !shopVisited && CampaignTransaction.Instance.HeartLackTransaction.StepToReceive == EHeartLackStep.FreeCustom)
                {
                    TransactionManager.Instance.QueueTransaction(new RewardScreenTransaction(heartReward, new SpinePlayRewardGoldAnim(heartReward.GetRender())));

                    ScreenLayoutBaseHandler.Instance.OpenWindow(new GetReward(heartReward), addTransition: false);

                    Wait animationWait = new Wait();

                    heartReward.OnRewardAnimationPerformed = animationWait.Finish;

                    TransactionManager.Instance.FinalizationRegistry(() =>
                    {
                        HeartManager.Instance.NoOffered = false;

                        ScreenLayoutBaseHandler.Instance.CloseWindow(ZIndex + 1);
                    });
                    TransactionManager.Instance.FinalizeAndShowPopup();
                }

            }

            // Either cure step queues the cure transactions; heart-lack handling runs only when
            // neither applies and the shop was not visited.
            if (CureAllFree)
            {
                CampaignTransaction.Instance.CureTransaction.QueueTransactions();
            }
            else if (CureAllPayed)
            {
                CampaignTransaction.Instance.CureTransaction.QueueTransactions();
            }
            else if(!shopVisited)
            {
                // StartCustom adds a tween that hides the gift render and registers
                // CloseFeedbackWasOffer as a pre-transaction. Any other step routes the level's
                // post-transaction action through the heart-lack transaction instead.
                if(CampaignTransaction.Instance.HeartLackTransaction.StepToReceive == EHeartLackStep.StartCustom)
                {
                    sequence.Add(new FloatTween
                    {
                        Value = 0,
                        TargetValue = 0,
                        Delay = 0.5f,
                        AutomaticStart = false,
                        IgnoreTimeScale = true,
                        Duration = 0.1f,
                        OnCompleteHandler = () =>
                        {
                            heartReward.GetRender().GameObject.Visibility = Visibility.Hidden;

                            CampaignTransaction.Instance.HeartLackTransaction.AddPreTransaction(CloseFeedbackWasOffer);
                        }
                    });
                }
                else
                {
                    (LevelDesignManager.Instance.CurrentLevel as LevelPackage).AddPostTransactionAction((Action postCallback) => CampaignTransaction.Instance.HeartLackTransaction.AddPostTransaction(postCallback));
                }
            }

            // Started only after every conditional tween above has been added.
            sequence.Start();

            // Runs onClose immediately through FinalAction, without waiting for anything.
            void OnNoWaitsNeeded(Action onClose)
            {
                FinalAction();

                void FinalAction() => onClose?.Invoke();
            }
        }
    }
}
