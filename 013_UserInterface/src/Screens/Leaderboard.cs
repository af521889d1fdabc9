/*
 * Builds the leaderboard screen for a social event from a LeaderboardData snapshot and the event
 * itself. When added to the stage it sizes the background, builds a vertically scrolling list of
 * player lines, and starts the countdown timer. It also loads the top banner bitmap asynchronously
 * and finally closes the screen either into a rewarding screen or onward. Scrolling is driven only
 * by code: built-in inertia and stepping are switched off, and ScrollToClamped snaps the list to
 * whole lines. RewardAnimEnded completes once the banner has loaded or once the screen hides
 * itself because there is no data.
 */
using Game;
using Game.DataTables;
using Game.Leaderboard;
using Game.SocialEvents;
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.Types;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Input;
using UserInterface.Components;
using UserInterface.MovieClips;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.SocialEvents.TemplateReaders;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Screens
{
    /// <summary>
    /// This is the UI screen for the Leaderboard event.
    /// </summary>
    public class Leaderboard : UIMenu
    {
        #region UI elements

        public TemplateBg bg;
        public Textfield textTitle;
        public UITimer timer;
        public MovieClip topBg;
        public MovieClip scrollArea;
        public MovieClip bottomMask;
        public UIButton btnInfo;
        public UIButton btnClose;

        #endregion UI elements

        #region Events

        /// <summary>
        /// Task is completed when reward animation has ended.
        /// </summary>
        private readonly TaskCompletionSource<bool> rewardAnimEnded = new TaskCompletionSource<bool>();
        public Task RewardAnimEnded => rewardAnimEnded.Task;

        #endregion Events

        #region Private fields

        /// <summary>
        /// The list with objects that should fade in/out on screen.
        /// </summary>
        private List<object> fadeObjects;

        /// <summary>
        /// Data about the Leaderboard event.
        /// </summary>
        private readonly SocialEvent leaderboardEvent;
        private readonly LeaderboardData leaderboardData;

        private IrisAssetPath topBgPath;
        private string eventTitle;
        private readonly LeaderboardRewards leaderboardRewards;
        private int? oldRank;
        private bool shouldShowRewarding;
        private LeaderboardChestContentTooltipBubble rewardTooltip;
        private CancellationTokenSource cancellationSource;
        private string scoreIndicatorTag;

        private IEnumerable<AvatarData> AvatarDatas
        {
            get
            {
                // Takes every non-null entry's avatar, then the client's own avatar; OfType drops
                // the nulls that a missing entry or missing client data leave behind.
                var result = leaderboardData.Leaderboard
                .Where(l => l != null)
                .Select(l => l.AvatarData)
                .OfType<AvatarData>()
                .Concat(new[] { leaderboardData.ClientData?.AvatarData })
                .OfType<AvatarData>();
                return result;
            }
        }
        #endregion Private fields

        #region Constructor

        public Leaderboard(LeaderboardData leaderboardData, SocialEvent leaderboardEvent, int? oldRank = null, bool shouldShowRewarding = false) : base("UI_Hiscores_Screen")
        {
            this.leaderboardEvent = leaderboardEvent;
            this.leaderboardData = leaderboardData;
            this.oldRank = oldRank;
            this.shouldShowRewarding = shouldShowRewarding;
            // The as cast leaves leaderboardRewards null when the event's type is not
            // LeaderboardRewards.
            leaderboardRewards = leaderboardEvent.Type as LeaderboardRewards;
        }

        #endregion Constructor

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            bg.SetScreenSize(stage.StageWidth, stage.StageHeight);
            // fadeObjects must exist before InitScrollingList, which appends to it;
            // ScrollToClamped and ScrollingList_ScrollEnd later read the line height from the
            // first LeaderboardLine in this list.
            fadeObjects = new List<object> { bg, btnClose, btnInfo, textTitle };
            ShowButtons(exceptThese: btnClose);
            ShowHeaderIcons(false);
            InitScrollingList();
            InitTopBackground();
            // MinUntilEndTime is in minutes, so it is scaled to ticks; invalid or missing data
            // hides the timer instead.
            if (leaderboardData != null && leaderboardData.IsValid)
                timer.SetTimer(leaderboardData.MinUntilEndTime() * TimeSpan.TicksPerMinute, UITimer.TimerFormat.LDH);
            else timer.HideTimer();
            eventTitle = LocalizationManager.GetTranslation(leaderboardEvent.TitleKey);
            textTitle.text = eventTitle;
            btnInfo.TouchTap += BtnInfo_TouchTap;
            btnClose.TouchTap += BtnClose_TouchTap;
        }
        private void BtnInfo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            var infoScreen = new LeaderboardInfo(leaderboardEvent);
            PushRemoveAll(infoScreen);
        }

        /// <summary>
        /// async void: the caller does not wait, so the list and timer are set up while the banner
        /// bitmap loads.
        /// </summary>
        private async void InitTopBackground()
        {
            topBg.RemoveAllChildren();
            topBgPath = leaderboardEvent.Assets.GetAssetPath(AssetType.TopBg);
            var bitmap = await Scene.BitmapProvider.GetBitmap(topBgPath);
            topBg.AddChild(bitmap);
            // Width leaves the content offset on both sides; height is half the stage.
            bitmap.SetDimensions((int)(stage.StageWidth - (2 * DesignConstants.HiScoresEventContentOffset)), (int)(0.5 * stage.StageHeight));
            ShowHeaderIcons(true);
            // TrySetResult is used because SetDisplayObjectsVisible may already have completed the
            // same source.
            rewardAnimEnded.TrySetResult(true);
        }

        private void InitScrollingList()
        {
            scrollArea.RemoveAllChildren();
            fadeObjects.Add(scrollArea);
            fadeObjects.Add(bottomMask);
            // Subtracts the list's left inset twice, so the grid is centred with equal margins.
            var gridWidth = stage.StageWidth - 2 * scrollArea.scrollRect.x;
            var lineHeight = 256;
            // A null first entry (empty list or null first slot) is treated as no connection at
            // the end of this method.
            var topUser = leaderboardData.Leaderboard.FirstOrDefault();
            // Candidates are tried largest first, and the first whose height, scaled by grid width
            // over mask width, fits in a third of the stage is kept; e.g. grid 1000, mask 1000,
            // stage 720 gives a limit of 240, so 276 fails and 240 is chosen. If none fits, 256
            // stays.
            var foundLineHeights = new[] { 276, 240, 210 }
                .Where(h => h * gridWidth / bottomMask.width <= stage.StageHeight / 3)
                .ToArray();
            if (foundLineHeights.Length > 0)
                lineHeight = foundLineHeights[0];
            DebugUtils.Assert(leaderboardData.Leaderboard.Count() <= leaderboardData.MaxRank, "All users that did not fit in Leaderboard UI must remain hidden.");
            // The client's entry is appended after the leaderboard, and rank is taken as position
            // plus one. Nulls are dropped, and when the client is in the top three, every entry
            // ranked above them is dropped too; e.g. client rank 2 removes rank 1. With no client
            // data the rank comparisons are false, so only nulls are removed.
            var dataForScroll = leaderboardData.Leaderboard.Concat(new[] { leaderboardData.ClientData }).Select((u, i) => (u, i)).Where(p =>
            {
                var (user, index) = p;
                var userRank = index + 1;
                // Filtering nulls and already played section
                return user != null && !(userRank != leaderboardData.ClientData?.Rank && userRank < leaderboardData.ClientData?.Rank && leaderboardData.ClientData?.Rank <= 3);
            });
            foreach (var (user, index) in dataForScroll)
            {
                var userRank = index + 1;
                LdbContent lineContent;
                // The first three positions always use the podium style, even when that entry is
                // the client.
                if (userRank <= 3)
                    lineContent = LdbContent.PodiumLine;
                else if (user == leaderboardData.ClientData)
                    lineContent = LdbContent.HighlightedLine;
                else
                    lineContent = LdbContent.ListLine;
                var line = new LeaderboardLine(lineContent, user) { width = gridWidth, height = lineHeight };
                // Placement uses the index in the combined list, not the filtered count, so a
                // dropped entry leaves its slot empty; e.g. index 2 with height 240 gives y 600.
                line.y = (index + 0.5f) * lineHeight;
                scrollArea.AddChild(line);
                fadeObjects.Add(line);
                // Tapping any line except the client's opens the reward tooltip at that line's
                // global origin.
                if (user != leaderboardData.ClientData)
                    line.gameObject.TouchTap += (o, e) => ShowRewardTooltip(user, line.localToGlobal(new Vector2(0, 0)));
            }
            // Zero width disables horizontal travel; vertical travel is the content height beyond
            // the mask, never negative.
            scrollArea.EnableScrolling(
                new Rectangle(
                    x: -scrollArea.scrollRect.x,
                    y: -scrollArea.scrollRect.y,
                    width: 0,
                    height: Math.Max(0, scrollArea.height - bottomMask.height)),
                ScrollingList.Axes.Vertical);
            var scroll = scrollArea.scroll;
            scroll.isInertia = false;
            //The multiplier is set to 1 px because we use our own scrolling function. We set scrollStep to 0 so that ScrollingList won't do anything by itself,
            //and we use ScrollToClamped() to set the position.
            (scroll.mScrollSpeed, scroll.scrollStep) = (1f, 0);
            scroll.MoveBegin += ScrollingList_MoveBegin;
            scroll.ScrollEnd += ScrollingList_ScrollEnd;
            // Passes rank minus one, and ScrollToClamped subtracts one more, so one line shows
            // above the client; e.g. rank 5 scrolls to 3 × lineHeight. Without client data the
            // index is 0 and the position clamps to 0.
            ScrollToClamped(Index: (leaderboardData.ClientData?.Rank ?? 1) - 1);
            if (topUser == null)
                HandleNoInternet();
        }

        private void HandleNoInternet()
        {
            // Hiding the screen also completes RewardAnimEnded, so anything awaiting it is
            // released even though no banner is shown.
            SetDisplayObjectsVisible(false);
            _ = DisplayDialog(loc_Commons_no_internet_title, loc_Commons_no_internet_description, loc_Commons_ok, null, CloseDialog);
        }
        private void SetDisplayObjectsVisible(bool visible)
        {
            // Each element is touched only while it is still a child of this screen.
            if (ChildIndex(textTitle) != INVALID_CHILD_INDEX) textTitle.visible = visible;
            if (ChildIndex(scrollArea) != INVALID_CHILD_INDEX) scrollArea.visible = visible;
            if (ChildIndex(topBg) != INVALID_CHILD_INDEX) topBg.visible = visible;
            if (ChildIndex(btnClose) != INVALID_CHILD_INDEX) btnClose.visible = visible;
            if (ChildIndex(btnInfo) != INVALID_CHILD_INDEX) btnInfo.visible = visible;
            rewardAnimEnded.TrySetResult(true);
        }

        private void ScrollingList_MoveBegin(object sender, MoveEventArgs e)
        {
            // A new touch halts any scroll animation still running, since inertia is off and all
            // movement comes from ScrollTo.
            if (scrollArea.scroll.mScroll.state != ScrollingList.State.Idle)
                scrollArea.scroll.StopList();
        }

        private void ScrollingList_ScrollEnd(object sender, MoveEventArgs e)
        {
            // No lines means a height of 0, and snapping is skipped.
            var lineHeight = fadeObjects.OfType<LeaderboardLine>().FirstOrDefault()?.height ?? 0;
            if (lineHeight <= 0)
                return;
            var currentPosition = scrollArea.scrollRect.y;
            var nearestLine = (int)Math.Round(currentPosition / lineHeight);
            var listScrollLimitMax = Math.Max(0, scrollArea.height - bottomMask.height);
            var snappedPosition = Math.Max(0, Math.Min(listScrollLimitMax, nearestLine * lineHeight));
            // A gap under 1 px counts as already snapped, which stops ScrollEnd from re-triggering
            // endlessly.
            if (Math.Abs(snappedPosition - currentPosition) < 1)
                return;
            // Adds one because ScrollToClamped subtracts one, so the target equals
            // snappedPosition.
            ScrollToClamped(Index: nearestLine + 1);
        }

        /// <summary>
        /// Scrolls to list item (<paramref name="Index"/>) on <see cref="scrollArea"/>.
        /// Only one line should be visible before the item.
        /// If the item is too close to the end of the list, shows the end of the list.
        /// Stops any scrolling that is still running.
        /// </summary>
        /// <param name="Index">List index to scroll to.</param>
        /// <param name="listScrollSpeed">Scroll animation speed to be set.</param>
        private void ScrollToClamped(int Index, float listScrollSpeed = float.NaN)
        {
            // With no lines the height is 0, so every index scrolls to 0.
            var lineHeight = fadeObjects.OfType<LeaderboardLine>().FirstOrDefault()?.height ?? 0;
            var listScrollLimitMax = Math.Max(0, scrollArea.height - bottomMask.height);
            var scrollToPosition = Math.Max(0, Math.Min(listScrollLimitMax, lineHeight * (Index - 1)));
            var scroll = scrollArea.scroll;

            if (scroll.mScroll.state != ScrollingList.State.Idle)
                scroll.StopList();
            scroll.ScrollTo(scrollToPosition, listScrollSpeed, ScrollingList.EaseType.Sine);
        }

        public void ShowRewardTooltip(UserData userData, Vector2 position)
        {
            // Only one chest-content bubble is kept: the previous one is disposed before a new one
            // is built.
            rewardTooltip?.Dispose();
            rewardTooltip = new LeaderboardChestContentTooltipBubble();
            rewardTooltip.SetTopUserData(userData, leaderboardEvent.Id);
            ShowTooltip(new LeaderboardRewardPreviewTooltipBubble(), rewardTooltip, position);
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            Close();
        }

        private void Close()
        {
            // When rewarding is pending, the rewarding screen replaces this one; otherwise control
            // passes to the receive-screen-or-continue flow.
            if (shouldShowRewarding)
                PushRemoveAll(new LeaderboardRewardingScreen(leaderboardData, leaderboardEvent));
            else
                DisplayLeaderboardReceiveScreenOrContinue(leaderboardEvent);
        }

        private void Leaderboard_EnterFrame(object sender, EventArgs e)
        {
            timer.UpdateTimer();
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            // Disposal happens before the base teardown, then the button handlers are unsubscribed
            // so a re-added screen does not fire them twice.
            cancellationSource?.Dispose();
            compositeDisposable.Dispose();
            base.OnRemovedFromStage(sender, e);
            btnInfo.TouchTap -= BtnInfo_TouchTap;
            btnClose.TouchTap -= BtnClose_TouchTap;
        }
        /// <summary>
        /// The screen itself handles the back key.
        /// </summary>
        public override InteractiveObject BackKeyHandler => this;
    }
}
