/*
 * Popup that announces either newly available action points or a newly unlocked album character.
 * The constructor flag picks the mode: true hides the icons, token and OK button and moves the
 * popup by the close button's scale and the background size. OnAddedToStage then checks whether OK
 * is active to fill in either the action-point texts and token or the character-unlocked text. OK
 * redirects to assign the unlocked character when it is not already selected, bumps and saves the
 * show count, and removes the popup.
 */
using System;
using System.Runtime.CompilerServices;
using Game;
using Game.Characters.Animators;
using Game.DataTables;
using Game.SaveData;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Redirections;

namespace UserInterface.Screens
{
    public partial class AvailableActionPointReached : UIMenu
    {
        public TemplateBg         bg;
        public Textfield          textTitle;
        public Textfield          textLeft;
        public Textfield          textRight;
        public CharacterUnlockToken token;
        public MovieClip          iconArrow;
        public MovieClip          iconStar;
        public MovieClip          iconLock;
        public UIButton           btnOk;
        public UIButton           btnClose;

        public AvailableActionPointReached(bool showPlayButton)
        {
            if (showPlayButton)
            {
                iconArrow.Visible = false;
                iconStar.Visible = false;
                iconLock.Visible = false;
                token       .SetActive(false);
                btnOk       .SetActive(false);
                
                // Offset by half the background size times the close button's scale, minus 20.
                // Example: width 800 and scaleX 1 give x = −420.
                x = btnClose.scaleX * bg.GetBounds().width  *  -0.5f - 20f;
                y = btnClose.scaleY * bg.GetBounds().height *  -0.5f - 20f;
            }        
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            var character = CharacterHandler.GetCharacterData(GameProgressHandler.Instance.CharacterSelection.LastUnlockedCharacter);
            
            // btnOk is made inactive only in the showPlayButton mode, so this branch is the
            // action-point layout.
            if (btnOk.IsActive)
            {
                // Each text is aligned to a token child before its string is set.
                Textfield.SetTextAllignment(textLeft, token.GetChild("Symbol").gameObject.transform);
                // The {actionPoints} placeholder gets the number of newly available points, while
                // the token text shows the total.
                textLeft.text = "Game.Level.HubActionPointToken".GetText(Strings.Game).Replace("{actionPoints}", GameProgressHandler.Instance.NewAvailableActionPoints.ToString()); 
                
                Textfield.SetTextAllignment(textRight, token.GetChild("Star_New").gameObject.transform);
                textRight.text = "Game.Level.CollectionMenu".GetText(Strings.Game);
                
                token.GetChild("textToken").text = Common.LevelHandler.GetTotalActionPointCount().ToString();
                
                // Fixed frames for the token state, symbol and star.
                token.GetChild("tokenState").gotoAndStop(1); 
                token.GetChild("Symbol")    .gotoAndStop(2);
                token.GetChild("Star").gotoAndStop(1);
            }
            else
                textLeft.text = "Game.Level.AlbumCharacterUnlocked_3".GetText(Strings.Game).Replace("{characterName}", Character.GetCharacterName(character.CharacterId, true)); 
            
            StartShowAnimation();
        }

        private void BtnOk_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // The assign redirect happens only when the unlocked character differs from the
            // selected one.
            if (GameProgressHandler.Instance.CharacterSelection.SelectedCharacter != GameProgressHandler.Instance.CharacterSelection.LastUnlockedCharacter)
                AppHandler.Instance.Redirect(new AssignUnlockedCharacterRedirection(GameProgressHandler.Instance.CharacterSelection.LastUnlockedCharacter));
            
            // The show count is kept under this screen's type and saved at once.
            var saveData = SaveData.Instance<BaseSaveData>(this.GetType());
            saveData.IncreaseShowCount();
            SaveData.Save();
            
            // The listener is removed only while a Level scene state is active.
            if (AppHandler.Instance.SceneStateManager.IsActive<Game.Actions.Level>())
                AppHandler.Instance.SceneStateManager.OnSceneStateEnter.RemoveListener(OnSceneStateChange);

            this.RemoveFromParent();
        }

        private void BtnPlay_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        private async void StartHideAnimation()
        {
            var tw = new TweenProperties(this, 0.3f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(tw, false).Apply();
            await tw.StartTweenAsync();

            AppHandler.Instance.CloseMenu();
        }
        
        public override InteractiveObject BackKeyHandler
        {
            get
            {
                // The back key goes to the close button only while the menu is active.
                return IsState(MenuState.Active) ? btnClose : null;
            }
        }

        /// <summary>
        /// Carries the mode flag that is passed to the constructor.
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
