/*
 * Popup that shows the selected character's 3D model, icon and alias, followed by a choice between
 * two follow-up screens. When added it creates the animation controller, equips a weapon for
 * certain characters, and after an 800 ms pause fades the whole popup in. Yes and No remove the
 * popup, raise the cloud-save trigger and redirect to the alias or supplies screen. Close raises
 * the trigger and closes the menu only while it is active.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game;
using Game.Characters.Animators;
using Game.DataTables;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Redirections;

namespace UserInterface.Screens
{
    public class AliasIdInfo : UIMenu
    {
        public TemplateBg bg;
        public Textfield textBig;
        public Textfield textSmall;
        public MovieClip render;
        public UIButton btnYes;
        public UIButton btnNo;
        public UIButton btnClose;

        private CharacterAnimationController animController;

        private List<object> fadeObjects;

        /// <summary>
        /// The controller is awaited first, so the text setup and weapon spawn below run only once
        /// it exists.
        /// </summary>
        protected override async void OnAddedToStage(object sender, EventArgs e)
        {
            AddChild(animController = await CharacterHandler.CreateCharacterAnimationController("PrologueIdCharacter", 0, render, 
                                                                                configAction: c =>  
                                                                                              {   
                                                                                                   // Tilts the model by 50 around the X axis and 25
                                                                                                   // around the Z axis.
                                                                                                   var rotationComponent = new CharacterRotationComponent(c);
                                                                                                   rotationComponent.SetRotation(rotationComponent.RotationXAxis, 50);
                                                                                                   rotationComponent.SetRotation(rotationComponent.RotationZAxis, 25);
                                                                                                }));

            textBig.text = "Game.Yes".GetText(Strings.Game);

            ManagedWeapon weapon = null;
            // Only three character ids get a weapon; for any other selection weapon stays null and
            // no Victory animation plays.
            switch (GameProgressHandler.Instance.CharacterSelection.SelectedCharacter)
            {
                case Common.CharacterId.CraigRynerSpy:
                {
                    weapon = animController.SpawnWeapon("Weapon00.00");
                    break;
                }
                case Common.CharacterId.ZoeyReadySpy:
                {
                    weapon = animController.SpawnWeapon("Weapon00.04");
                    break;
                }
                case Common.CharacterId.CalebTheSmartick:
                {
                    weapon = animController.SpawnWeapon("Weapon00.01");
                    break;
                }
                default:
                    break;
            }
            
            if (weapon != null)
                weapon.SetAnimation("Victory");

            StartCharacterChangeAnimation();
        }

        /// <summary>
        /// Sets the icon frame from the character's asset name and fills in the alias, then waits
        /// 800 ms before fading in.
        /// </summary>
        private async void StartCharacterChangeAnimation()
        {
            var character = CharacterHandler.GetCharacterData(GameProgressHandler.Instance.CharacterSelection.SelectedCharacter);
            GetChildByName("PopBg").GetChildByName("basic_ui_icn_popup_03").gotoAndStop(character.AssetName);
            textSmall.text = character.AliasId;
            
            await Task.Delay(800);
            StartShowAnimation();
        }

        private void StartShowAnimation()
        {
            // Shifted by 75 units times the orientation factor in landscape; left at 0 in
            // portrait.
            this.transform.localPosition.y = (Device.IsPortraitLayout ? 0 : 75 * Device.OrientationFactor);

            // Filled once, on the first show.
            if (fadeObjects == null)
            {
                fadeObjects = new List<object>();
                
                fadeObjects.Add(animController.ParentCharacter().GetComponent<CharacterSoundEvents>());
                fadeObjects.Add("PopBg".GetChild("basic_ui_icn_popup_03"));
                fadeObjects.Add("PopBg_Flash".GetChild("popup_bg_1080_gold_02"));
                fadeObjects.Add("PopBg_Flash".GetChild("basic_ui_btn_ayn_divider"));
                fadeObjects.Add("PopBg_Flash".GetChild("basic_ui_icn_close_02"));
                fadeObjects.Add("PopBg_Flash".GetChild("textNewCharacter"));
                fadeObjects.Add("PopBg_Flash".GetChild("textCharacterAlias"));
                fadeObjects.Add("PopBg_Flash".GetChild("textWantsToRename"));
                fadeObjects.Add(btnYes);
                fadeObjects.Add(btnNo);
                fadeObjects.Add(btnClose);
                fadeObjects.Add(animController);
            }
            
            // Alpha is set to 0 first so the fade starts fully transparent; the tween is started
            // without being awaited.
            alpha = 0;
            
            var tw = new TweenProperties(this, 0.3f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(tw, true).Apply();
            
            tw.StartTweenAsync();
        }

        /// <summary>
        /// The popup removes itself before the redirect is requested.
        /// </summary>
        private void BtnYes_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            this.RemoveFromParent();

            GameProgressHandler.Instance.CloudSaveTrigger.CharacterNewEvent.Call();
            AppHandler.Instance.Redirect(new AliasIDRedirection());
        }

        private void BtnNo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            this.RemoveFromParent();

            GameProgressHandler.Instance.CloudSaveTrigger.CharacterNewEvent.Call();

            AppHandler.Instance.Redirect(new AssignSuppliesRedirection());
        }

        /// <summary>
        /// The save trigger fires even when the menu is not active; only the closing depends on the
        /// state.
        /// </summary>
        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            GameProgressHandler.Instance.CloudSaveTrigger.CharacterNewEvent.Call();
            
            if (IsState(MenuState.Active))
                AppHandler.Instance.CloseMenu();
        }

        /// <summary>
        /// Fades out over 0.3 s and closes the menu only after the tween finishes.
        /// </summary>
        private async void StartHideAnimation()
        {
            var tw = new TweenProperties(this, 0.3f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(tw, false).Apply();
            
            await tw.StartTweenAsync();

            AppHandler.Instance.CloseMenu();
        }
    }
}
