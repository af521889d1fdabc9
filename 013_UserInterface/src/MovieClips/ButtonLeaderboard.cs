/*
 * Leaderboard UI for a power-up leaderboard social event. IconLeaderboardScore either sets its
 * label at once or queues a value that its next frame applies. On each status update from its base
 * class, ButtonLeaderboard shows a no-connection icon while an event exists and the online link is
 * not OK. It also clears the shown score when the level-finish sender holds no score amounts. It
 * can resolve a DLC-provided icon for the event and play a start animation when that icon changes.
 */
using Game.Leaderboard;
using Game.Online;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using UserInterface.Components;
using Color = Ixtarex.Engine.Color;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Data;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI;

namespace UserInterface.MovieClips
{
    public class TextLeaderboardScore : UITextField
    {
    }

    public class IconLeaderboardScore : Control
    {
        public TextLeaderboardScore textScore;
        /// <summary>
        /// Pending label for the next frame; null means nothing is pending.
        /// </summary>
        private string newScore;

        public IconLeaderboardScore()
        {
            EnterFrame += IconLeaderboard_EnterFrame;
        }

        public void SetScore(string newScore)
        {
            // Clearing the pending value stops an earlier queued score from overwriting this one
            // on the next frame.
            this.newScore = null;
            textScore.Label = newScore;
        }

        public void ShowUpdateScoreAnimation(string newScore)
        {
            this.newScore = newScore;
        }

        private void IconLeaderboard_EnterFrame(object sender, EventArgs e)
        {
            // Applies a queued score once, then clears it so later frames do nothing.
            if (newScore is null)
                return;

            textScore.Label = newScore;
            newScore = null;
        }
    }

    public class ButtonLeaderboard : SocialEventButton<TriggerPowerUpLeaderboardEvent>
    {
        public MovieClip bg;
        public MovieClip hitzone;
        public MovieClip iconContainer;
        public MovieClip render;
        public MovieClip iconNoConnection;
        public MovieClip iconDLC;
        public IconLeaderboardScore score;

        /// <summary>
        /// Null means no old score is held; ClearOldScore puts it back to null.
        /// </summary>
        private int? oldScore = null;
        public int? OldScore
        {
            get { return oldScore; }
        }
        
        private int currentScore;

        private EasyOnlineComponent EasyOnline => EasyOnlineComponent.instance;

        private LevelFinishSender LevelFinishSender => LevelFinishSender.instance;

        /// <summary>
        /// Debug entry that finds the leaderboard button by name under the UI root and clears its
        /// shown score.
        /// </summary>
        [Debug("UI")]
        public static void ShowLeaderboardScoreAnimation()
        {
            var button = UIManager.instance.Root.GetComponentManager().GetComponent<ButtonLeaderboard>("button-leaderboard");
            button.ClearGainedScore();
        }

        #region -----------------------------------PUBLIC METHODS---------------------------------
        public ButtonLeaderboard()
        {
        }

        public void ClearOldScore()
        {
            oldScore = null;
        }

        protected override void UpdateStatus()
        {
            UpdateConnectionStatus(EasyOnline.ConnectionStatus);

            bool eventActive = Event?.IsRunning ?? false;

            if (LevelFinishSender.ScoreAmounts.Count == 0)
            {
                ClearGainedScore();
            }
        }

        private void UpdateConnectionStatus(EasyOnlineComponent.EConnectionStatus connectionStatus)
        {
            // Shown only when an event exists and the connection status is anything other than OK.
            iconNoConnection.Visible = Event != null && connectionStatus != EasyOnlineComponent.EConnectionStatus.OK;
        }


        private void UpdateDLCStatus(string dlcName = "")
        {
            // An empty or null provider name hides the DLC icon and drops its stored tag.
            iconDLC.Visible = Event != null && !string.IsNullOrEmpty(dlcName);
            if (!iconDLC.Visible)
                iconDLC.Tag = null;
        }

        private async void UpdateIcon()
        {
            // Assumes Event is set.
            var definition = Event.SocialEvent.Definition;

            // The event's own DLC is used only when the rank icon provider is All or Main and the
            // definition names both a DLC and an icon; otherwise the user's default provider is
            // kept.
            bool isMainProvider = Event.CurrentRankIconProvider == SocialEventDefinition.IconType.All ||
                Event.CurrentRankIconProvider == SocialEventDefinition.IconType.Main;

            string customDLC = DataManager.GetUser().DefaultDLCProvider;

            if (isMainProvider && !string.IsNullOrEmpty(definition.CustomDLCName) && !definition.CustomDLCIcon.IsNullOrEmpty())
                customDLC = definition.CustomDLCName;

            var newIcon = DataManager.ReadDataFileExternal<Bitmap>(customDLC, CaptainPlanetLoaderIcon.GetLayerName(customDLC), definition.CustomDLCIcon, null);

            UpdateDLCStatus(customDLC);
            // bg.Tag holds the last loaded icon, so the start animation plays only when the newly
            // read icon is a different object.
            if (bg.Tag != newIcon)
            {
                bg.Tag = newIcon;
                var iconTask = howControlTask.Start(await EnableAdditionalLayout("anim_start", newIcon));
                await iconTask;
            }
        }

        private void ClearGainedScore()
        {
            // The default for a string is null, so the label becomes null and any queued score is
            // dropped.
            score.SetScore(default);
        }
        #endregion // PUBLIC METHODS
    }
}
