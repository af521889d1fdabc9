/*
 * Heart info modal that animates the shown hero while explaining hearts. OnAddedToStage sets the
 * three texts and wires the close button. It then pauses heart regeneration, starts the Pasar
 * command on the shown hero and attaches a tint fade to each eligible material in the character's
 * hierarchy, and StartShowAnimation registers a finish callback on each fade. Closing runs a tween
 * sequence that hides the menus, closes this window, opens the play popup menu and, after a
 * further delay, resumes regeneration.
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

    using MovieClips;
    using Game.Characters;


    public class HeartInfo : UIMenu, IFastAccess
    {
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc1;
        public Textfield textDesc2;
        public TopbarSlotLife life;
        public UIButton btnClose;
        public MovieClip render;

        /// <summary>
        /// Fetched by the shown hero name in StartCharacterChangeAnimation and disposed when the
        /// close button is tapped.
        /// </summary>
        private CharacterAnimationController animController;
        /// <summary>
        /// Filled by StartCharacterChangeAnimation. That method contains no await, so it finishes
        /// before StartShowAnimation reads this list.
        /// </summary>
        private List<object> fadeObjects;

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            textTitle.Text = Localization.Get("UI_HEART_INFO_TITLE");
            textDesc1.Text = Localization.Get("UI_HEART_INFO_DESC_1_PART_2");
            textDesc2.Text = Localization.Get("UI_HEART_INFO_DESC_2_PART_2");

            btnClose.TouchTap += BtnClose_TouchTap;
            
            StartCharacterChangeAnimation();
            StartShowAnimation();
        }

        private async void StartCharacterChangeAnimation()
        {
            HeartSystemManager.Instance.PauseRegeneration();

            // Regeneration is paused first and stays paused until the final step of the hide
            // sequence.
            animController = CharacterManager.Instance.GetCharacterInstance(HeartManager.Instance.ShownHeroName);

            animController.Controller.OnAnimationLoop += (command, asset, id) =>
            {
                Console.PrintError(command+ " "+ asset.name+" "+id);
            };

            animController.Controller.OnCommandEnded += (command, id) =>
            {
                Console.PrintError(command + " " + id);
            };

            animController.StartCommand("Pasar");

            fadeObjects = new List<object>();

            // Walks a copy of the descendant list taken before any fade components are added.
            using (List<GameObject>.Enumerator enumerator = new List<GameObject>(animController.gameObject.Descendants).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    GameObject current = enumerator.Current;
                    // Objects carrying a ConstraintComponent are skipped; others get a fade only
                    // if they have a MaterialComponent with a non-null material.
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
            // All fades share one Wait, and the Finished check means only the first fade to finish
            // completes it.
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

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Unsubscribed first, so a second tap cannot start the hide sequence again.
            btnClose.TouchTap -= BtnClose_TouchTap;

            StartHideAnimation();

            animController.Dispose();
        }

        private void StartHideAnimation()
        {
            // Captured by the tween callback so CloseWindow is called only the first time the
            // callback runs.
            IMenu close = null;

            Tweener sequence = Timeline.CreateSequence();

            //Hide
            sequence.Add(OutMenus());

            //Transition from Heart modal window to Play modal
            sequence.Add(new FloatTween
            {
                Value = 0,
                TargetValue = 0,
                Delay = 0.2f,
                IgnoreTimeScale = true,
                Duration = 0.1f,
                TweenCallback = (value) =>
                {
                    if (close == null)
                        close = ScreenLayoutBaseHandler.Instance.CloseWindow(addTransition: false, callCloseAnimation: false);
                },
                OnCompleteHandler = () =>
                {
                    Screen.PopUpMenu popupMenu = new Screen.PopUpMenu();
                    // Restores heart visibility when the play popup closes.
                    popupMenu.OnPopUpMenuClosed += () => HeartManager.Instance.RetrieveHeartsVisibility();

                    ScreenLayoutBaseHandler.Instance.OpenWindow(popupMenu, addTransition: false);
                }
            });

            //Wait for Play Modal transition and then unpause
            sequence.Add(new FloatTween
            {
                Value = 0,
                TargetValue = 0,
                Delay = 1.2f,
                IgnoreTimeScale = true,
                Duration = 0.1f,
                OnCompleteHandler = () =>
                {
                    // Regeneration, paused when the character animation started, resumes once this
                    // final delayed tween completes.
                    HeartSystemManager.Instance.UnpauseRegeneration();
                }
            });

            sequence.Start();
        }
    }
}
