/*
 * Confirmation dialog for leaving the game: the quit button closes the selected screen and then
 * moves to the credits screen, while the resume button ends the pause and closes the dialog.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Newtonsoft.Json;
using UserInterface.Components;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Game.Rewards;
using Game.Components;
using Game;

namespace UserInterface.Screens
{
    public class QuitGame : UIMenu
    {
        #region Components
        public TemplateBg bg;
        public MovieClip bgPanel;
        public Textfield textTitle;
        public Textfield textDesc;
        public UIButton btnQuit;
        public UIButton btnResume;
        #endregion Components

        #region Inits and Destructors
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            
            bg.Init(textTitle);

            UIButton.SetStyle(btnQuit, UIButton.UIButtonStyle.Blue03);
            // The screen is closed first, and only then does the game move on to the credits
            // screen.
            btnQuit.TouchTap += (sq, eq) =>
            {
                Game.CloseSelectedScreen();
               
                GameData.QuitToCreditsScreen();
            };
            btnQuit.SetContent(TextDatabase.QuitGame_Confirm);

            UIButton.SetStyle(btnResume, UIButton.UIButtonStyle.Blue03);
            btnResume.TouchTap += (sq, eq) =>
            {
                EndPause();
                Game.CloseSelectedScreen();
            };

            btnResume.SetContent(TextDatabase.QuitGame_Cancel);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The back key is routed to the resume button, so backing out keeps the player in the
        /// game.
        /// </summary>
        public override InteractiveObject BackKeyHandler
        {
            get
            {
                return btnResume;
            }
        }

        #endregion
        

    }
}
