/*
 * Shows a claimed character on a reward screen. When the screen is added to the stage, it fills
 * the name, skill description and title texts, looks up the render's child objects by name and
 * wires the claim button. StartAcquisitionAnimation plays the render's embedded sequence, and when
 * that tween completes, ShowCharacter loads the character onto one of those looked-up objects, so
 * OnAddedToStage has to run first. Claiming closes the window and checks connectivity. It then
 * routes by ManagerPickUpCharacter's pick-up path through nested local functions, which may open
 * an offer before the level-completed screen and the map notification.
 */
namespace UserInterface.Screens
{
    using System;
    using System.Threading.Tasks;

    using Ixtarex.Aspects;
    using Buttons;

    using Ixtarex.Engine;
    using Ixtarex.Engine.UI;
    using Ixtarex.Engine.UI.Animation;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Text;

    using Game.Characters.Animators;
    using Game.DataTables;
    using Game.Rewards;

    using MovieClips;

    
    using Components;
    using Screens;
    using Ixtarex.Engine.Notifications;
    using Ixtarex.Engine.UI.Controls;


    public class GetCharacter : RewardScreen, IFastAccess
    {
        public Textfield textCharacterName;
        public Textfield textSkillDesc;
        public Textfield textTitle;
        public Textfield textYourReward;
        public UIButton btnClaim;
        public MovieClip render;
        public MovieClip renderFront;
        public MovieClip renderBack;
        public IPLogo logo;
        public MovieClip iconSkill;
        public TemplateBg bg;
        public MovieClip ray;

        /// <summary>
        /// Asset path that ShowCharacter loads in place of the animation controller's rim light
        /// texture.
        /// </summary>
        private const string rimTextureOverride = "Textures/Characters/rimlight_2.tga";

        /// <summary>
        /// Set only by the constructor. When it is null, OnAddedToStage leaves the name and
        /// description texts untouched and logs a warning.
        /// </summary>
        private CharacterData character;

        /// <summary>
        /// Localization key for the title. Null or empty falls back to UI_REWARD_TITLE; any other
        /// value is passed straight to Localization.Get.
        /// </summary>
        private readonly string titleId;

        /// <summary>
        /// Children of render, found by name in OnAddedToStage. frontObject later receives the
        /// particle component and characterObject the character model, both in ShowCharacter.
        /// </summary>
        private GameObject backObject;
        private GameObject frontObject;
        private GameObject characterAnchor;
        private GameObject characterObject;

        private GameObject keychainObject;

        /// <summary>
        /// Token returned by the acquisition animation. Its completion runs ShowCharacter, and
        /// OnRemovedFromStack invokes it when the screen leaves the view stack.
        /// </summary>
        private TweenCancellationToken tweenCancellationToken;

        /// <summary>
        /// Created in ShowCharacter. Removal from the stage, removal from the stack and Close each
        /// dispose it and set it to null, so whichever runs first disposes it and the others skip
        /// it.
        /// </summary>
        private CharacterAnimationController characterController;

        /// <summary>
        /// When true, the tutorial claim path also finalizes the pending transaction and shows its
        /// popup.
        /// </summary>
        private bool transactionReward;
        /// <summary>
        /// Written by the connectivity check in the claim handler and read by the level-package
        /// branch to decide whether an offer can be shown.
        /// </summary>
        private bool isOnline;

        /// <summary>
        /// Only stores the arguments; all display work waits until the screen is added to the
        /// stage.
        /// </summary>
        public GetCharacter(CharacterData characterClaimed, string titleId = null, bool transactionReward = false)
        {
            character = characterClaimed;
            this.titleId = titleId;

            this.transactionReward = transactionReward;
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            if (character != null)
            {
                textSkillDesc.Text = character.Description.TranslatedString;
                textCharacterName.Text = character.Name.TranslatedString;
            }
            else
            {
                Console.Warning("GetCharacter | character is null");
            }

            // Example: a null titleId shows the UI_REWARD_TITLE text, while a titleId of "X" shows
            // Localization.Get("X").
            textTitle.Text = (string.IsNullOrEmpty(titleId)) ? Localization.Get("UI_REWARD_TITLE") : Localization.Get(titleId);

            // Positions the 3D render and sizes the claim button for the current stage; OnResize
            // repeats both adjustments when the stage changes.
            RenderUtils.UpdatePosition(render);
            RenderUtils.Resize(btnClaim);

            bg.SetScale(1f, 1f);

            // These lookups must be done before the acquisition tween completes, because
            // ShowCharacter works on characterObject and frontObject.
            backObject  = render.GameObject.GetChildByName("BG");
            frontObject = render.GameObject.GetChildByName("FX");
            characterAnchor = render.GameObject.GetChildByName("AnchorChar");
            characterObject = render.GameObject.GetChildByName("PersonajeGO");

            keychainObject = renderFront.GameObject;

            // Paired with the removal in OnRemovedFromStage, so each time on stage holds exactly
            // one subscription.
            btnClaim.TouchTap += Claim_TouchTap;
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            if (characterController != null)
            {
                characterController.Dispose();
                characterController = null;
            }

            btnClaim.TouchTap -= Claim_TouchTap;

            Notification.OnPop -= OnNotificationPop;
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            RenderUtils.UpdatePosition(render);

            btnClaim.Resize();
        }

        /// <summary>
        /// Plays the render's acquisition sequence at the render frame rate and chains
        /// ShowCharacter to its completion, so the character appears only after the intro animation
        /// ends.
        /// </summary>
        public void StartAcquisitionAnimation()
        {
            var animator = render.MovieClipComponent as EmbeddedAnimatorComponent;

            tweenCancellationToken = animator.PlayAnimation(RenderUtils.GetAnimationName(render.GameObject, "ObtenerPersonajeSequence"), RenderUtils.RenderFPS);
            
            tweenCancellationToken.AddCompleted(ShowCharacter);
        }

        private void ShowCharacter() 
        {
            // The dash trail is loaded only for hero or villain namespaces, and only once career
            // place L4 is done. For example, a hero before L4 gets no trail.
            bool loadTrail = (character.NameSpace == NamespaceData.HERO || character.NameSpace == NamespaceData.VILLAIN) && GameFlowCareer.Singleton.IsDonePlace(GameFlowCareer.Place.L4);

            // Loads the model onto characterObject first; the next step retrieves the animation
            // controller from that same object, so this order is required.
            Game.Services.Asset.Characters.CharacterManager.ShowCharacter(character, characterObject, dashTrail: loadTrail);

            characterController = Game.Services.Gameplay.Characters.CharacterManager.RetrieveFromGameObject(characterObject);

            characterController.StartCommand("Obtencio");

            frontObject.AddComponent(new LoadParticlesComponent("paris0011", "none", 0, 30));

            // Loads the override texture in place of the controller's rim light texture.
            Game.Common.ServiceLayer.Asset.ResourceManager.LoadAssetOverriding(rimTextureOverride, characterController.rimLightTexture);
        }

        private void UpdateCharacterRenderPosition(object sender, EventArgs e)
        {
            characterAnchor.Transform.Position = new Vector3(Stage.StageWidth / 2f, Stage.StageHeight, 0f);
        }

        private void ErodeKeychain()
        {
            
        }

        private async void CheckInternet() 
        {
            isOnline = await Game.Common.VideoAdsHelper.IsInternetAvailable().ConfigureAwait(false);
        }

        /// <summary>
        /// Claims everything pending and closes this window before anything else. The path is read
        /// next, and the connectivity check is awaited so that isOnline is current when the
        /// branches below read it.
        /// </summary>
        private async void Claim_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ManagerPickUpCharacter.Singleton.ClaimAll();
            ScreenLayoutBaseHandler.Instance.CloseWindow();

            ManagerPickUpCharacter mgr = ManagerPickUpCharacter.Singleton;
            ManagerPickUpCharacter.PickUpPath path = mgr.typePath;

            isOnline = await Game.Common.VideoAdsHelper.IsInternetAvailable();

            // Tutorial dispatches the tutorial-finished signal. Campaign goes to the level-package
            // logic. Any other path with a level-package end notification goes straight to the
            // hammer and level-completed flow without the offer checks; without that notification
            // it also uses the level-package logic.
            switch (path)
            {
                case ManagerPickUpCharacter.PickUpPath.Tutorial:
                    {
                        Signals.TutorialFinishedWithoutLevelUp.Dispatch();

                        if (transactionReward)
                            TransactionManager.Instance.FinalizeAndShowPopup();
                    }
                    break;

                case ManagerPickUpCharacter.PickUpPath.Campaign:
                    {
                        ShouldPostLevelPackage();
                    }
                    break;

                default:

                    if (Notification.TryGet(LevelPackageEndNotificationHandler.NotificationCategory, out Notification notification))
                    {
                        Packages.LevelPackage lPackage = (LevelDesignManager.Instance.CurrentLevel as Packages.LevelPackage);
                        // A completed package passes OnLevelCompleted, otherwise Next; the chosen
                        // action is handed to the level-completed screen.
                        Action action = lPackage.HasCompletedPackage ? (Action) lPackage.OnLevelCompleted : lPackage.Next;

                        ShowAfterHammerScreen(() => ManagerScreenLevelCompleted.Singleton.Show(action));
                    }
                    else
                    {
                        ShouldPostLevelPackage();
                    }

                    break;
            }

            // Offers or the level-completed screen follow only when a level-package end
            // notification exists and its first handler reports LevelCompleted. Otherwise control
            // ends in ShowAfterHammerScreen with no action.
            void ShouldPostLevelPackage()
            {
                if (Notification.TryGet(LevelPackageEndNotificationHandler.NotificationCategory, out Notification notification))
                {
                    // Index 0 is read directly, so the found notification is expected to hold at
                    // least one handler.
                    LevelPackageEndNotificationHandler loseNotificationHandler = notification.Handlers[0] as LevelPackageEndNotificationHandler;

                    if (loseNotificationHandler != null && loseNotificationHandler.LevelCompleted)
                    {
                        // When the in-app offer flag is set, this branch returns in every case.
                        // Online, a random roll picks the video ad offer or the IAP offer, both
                        // closing through CloseHandler. Offline, nothing further is shown from
                        // here.
                        if (OfferInAppPurchase._isAvailable)
                        {
                            if (isOnline)
                            {
                                // The chance percentage comes from the user testing service; a
                                // true roll shows the video ad offer instead of the IAP offer.
                                if (RandomR.Chance(UserTestingService.Online.Instance.GetVideoOfferDialogtPercentage(), false))
                                    ScreenPlacementService.Instance.ShowVideoAdOffer(CloseHandler);
                                else
                                    ScreenPlacementService.Instance.ShowIAPOffer(CloseHandler);
                            }
                                
                            return;
                        } 
                        else if (ScreenPlacementService.Instance.IsHammerOfferBeforeAlarmAvailable())
                        {
                            // The hammer-before-alarm offer takes precedence over the
                            // level-completed screen and hands CloseHandler over for later.
                            ScreenPlacementService.Instance.ShowHammerOfferBeforeAlarm(CloseHandler);
                            return;
                        }

                        Packages.LevelPackage lPackage = (LevelDesignManager.Instance.CurrentLevel as Packages.LevelPackage);
                        Action action = lPackage.HasCompletedPackage ? (Action)lPackage.OnLevelCompleted : lPackage.Next;

                        ShowAfterHammerScreen(() => ManagerScreenLevelCompleted.Singleton.Show(action));
                        return;
                    }
                }

                ShowAfterHammerScreen(null);
            }

            // If the hammer-after-alarm offer is available, it is shown and CloseHandler runs
            // later through it. Otherwise CloseHandler runs at once with the given action.
            void ShowAfterHammerScreen(Action action)
            {
                if (ScreenPlacementService.Instance.IsHammerOfferAfterAlarmAvailable())
                {
                    ScreenPlacementService.Instance.ShowHammerOfferAfterAlarm(CloseHandler);
                    return;
                }

                CloseHandler(action);
            }

            // Shared exit of the offer and non-offer branches. It runs the optional action, then
            // raises the map notification for the path that was read before the await.
            void CloseHandler(Action action)
            {
                action?.Invoke();
                ProvokeMapNotification(path);
            }
        }

        /// <summary>
        /// One-shot handler: it unsubscribes itself before closing, so a later pop cannot close the
        /// screen again.
        /// </summary>
        private void OnNotificationPop(object sender, EventArgs args)
        {
            Notification.OnPop -= OnNotificationPop;
            Close();
        }

        public override void OnRemovedFromStack(ViewsStackActionArgs<Menu> actionArgs)
        {
            if (characterController != null)
            {
                characterController.Dispose();
                characterController = null;
            }

            // Invoked here too, in case the screen leaves the stack before the acquisition tween
            // has completed.
            if (tweenCancellationToken != null)
                tweenCancellationToken.Invoke();
        }

        private void Close()
        {
            if (characterController != null)
            {
                characterController.Dispose();
                characterController = null;
            }
            
            ScreenLayoutBaseHandler.Instance.CloseWindow();
        }

        public override InteractiveObject BackKeyHandler => null;
    }
}
