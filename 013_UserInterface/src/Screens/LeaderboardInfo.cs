/*
 * Shows the event's title and text over a full-screen background and initializes the info panel.
 * Closing is routed through OnBackKey, so the close button and the back key behave the same, and
 * the tap handler is detached on removal.
 */
using Game;
using Game.SocialEvents;
using Game.SocialEvents.Types;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.MovieClips;
using System;

namespace UserInterface.Screens
{
    /// <summary>
    /// This is the UI screen with information about the Leaderboard event.
	/// </summary>
    public class LeaderboardInfo: UIMenu
    {
	#region UI elements

        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;
        public LeaderboardInfoPanel panel;
        public UIButton btnClose;

	#endregion UI elements

	#region Private fields

        private SocialEvent leaderboardEvent;

	#endregion Private fields

	#region Constructor

        public LeaderboardInfo(SocialEvent leaderboardEvent): base("UI_Leaderboard_Objective_Board")
        {
            this.leaderboardEvent = leaderboardEvent;
        }

	#endregion Constructor

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            bg.SetScreenSize(stage.StageWidth, stage.StageHeight);
            // Text comes straight from the event, unlike the leaderboard screen, which localizes a
            // title key.
            textDesc.text = leaderboardEvent.EventText;
            textTitle.text = leaderboardEvent.Title;
            btnClose.TouchTap += BtnClose_TouchTap;
            // The panel fills its own content; nothing from the event is passed in.
            panel.InitLeaderboardInfo();
            ShowButtons(exceptThese: btnClose);
            ShowHeaderIcons(false);
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            btnClose.TouchTap -= BtnClose_TouchTap;
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Reuses the back-key path instead of a separate close flow.
            OnBackKey();
        }

        public override InteractiveObject BackKeyHandler => this;
    }
}
