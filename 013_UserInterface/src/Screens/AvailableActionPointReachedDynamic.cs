/*
 * Popup telling the player that the collection is unlocked, with a 3D character preview. On the
 * first addition it creates the preview controller and stores it, with the button, texts and star,
 * in fadeObjects. Later additions refill the same five slots and find the preview by name instead
 * of creating another. It then fades itself in over 0.4 s; OK removes the level-continuation
 * listener during a Level scene state and removes the popup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Game.Characters.Animators;
using Game.DataTables;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.MovieClips;
using Level = Game.Actions.Level;

namespace UserInterface.Screens
{
    public partial class AvailableActionPointReachedDynamic : UIMenu
    {
        public TemplateBg       bg;
        public MovieClip        render;
        public MovieClip        iconStar;
        public Textfield        textTitle;
        public Textfield        textDesc;
        public UIButton         btnOk;

        private List<object> fadeObjects;

        protected override async void OnAddedToStage(object sender, EventArgs e)
        {
            // The controller is created only the first time, so repeated additions do not spawn a
            // second preview.
            if (fadeObjects == null)
            {
                fadeObjects = new List<object>();
                
                fadeObjects.Add(btnOk);
                fadeObjects.Add(textDesc);
                fadeObjects.Add(textTitle);
                fadeObjects.Add(iconStar);
                fadeObjects.Add(AddChild(await CharacterHandler.CreateCharacterAnimationController("PrologueInfoPopupNew", 0, render)));
            }
            
            fadeObjects[0] = btnOk;
            fadeObjects[1] = textDesc;
            fadeObjects[2] = textTitle;
            fadeObjects[3] = iconStar;
            // Slot 4 is found as MC_Render3D's child named PrologueInfoPopupNew, which is the
            // controller created above.
            fadeObjects[4] = GetChildByName("MC_Render3D").GetChildByName("PrologueInfoPopupNew");

            textDesc.text = "Game.Level.PrologueUnlockedCollection_Main".GetText(Strings.Game);

            var tw = new TweenProperties(this, 0.4f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(tw, true).Apply();
            await tw.StartTweenAsync();
        }

        private void BtnOk_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // The listener is removed only while a Level scene state is active.
            if (AppHandler.Instance.SceneStateManager.IsActive<Level>())
                AppHandler.Instance.SceneStateManager.OnSceneStateEnter.RemoveListener(OnLevelContinuation);

            this.RemoveFromParent();
        }

        /// <summary>
        /// Carries a ShowPlayButton flag; no code in this class reads it.
        /// </summary>
        public class Redirection : UserInterface.Redirections.Redirection
        {
            public readonly bool ShowPlayButton;

            public Redirection(bool showPlayButton)
            {
                ShowPlayButton = showPlayButton;
            }
        }
    }
}
