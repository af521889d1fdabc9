/*
 * Declares the UIMenu map screen for a CollectionSagaMapEvent, with eight milestone tier icons, a
 * progress bar, a chest icon, a character unlock token, and info and close buttons. Three private
 * int properties expose the current milestone progress, required token count and token progress.
 * OnAddedToStage and OnRemovedFromStage are the stage lifecycle overrides, and an EnterFrame
 * handler sits beside them. Private methods update the progress bar, milestones, character
 * position and progress text. Two async void methods handle the rewarding animation and the return
 * of focus from a reward.
 */
namespace UserInterface.Screens
{
    using Game;
    using Game.Characters;
    using Game.DataTables;
    using Game.Localization;
    using Game.Rewards;
    using Game.SocialEvents.ConcreteEvents;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Animation;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Text;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using UserInterface.Components;
    using UserInterface.MainMenuCommands;
    using UserInterface.MovieClips;

    public class MilestoneEventMap : UIMenu
    {
        public TemplateBg bg;
        public UITimer timer;
        public Textfield textTitle;
        public Textfield textDesc;
        public Textfield textProgress;
        public UIProgressBar progressBar;
        public MovieClip iconEvent;
        public IconChestMilestoneEvent iconChest;
        public MovieClip stars;
        public MovieClip renderMap;
        public MovieClip renderCharacter;
        public MovieClip iconTokenTick;
        /// <summary>
        /// Eight separate tier fields, milestone_1 to milestone_8, not an array, so code that walks
        /// the tiers has to name each field itself.
        /// </summary>
        public IconMilestoneEventTier milestone_1;
        public IconMilestoneEventTier milestone_2;
        public IconMilestoneEventTier milestone_3;
        public IconMilestoneEventTier milestone_4;
        public IconMilestoneEventTier milestone_5;
        public IconMilestoneEventTier milestone_6;
        public IconMilestoneEventTier milestone_7;
        public IconMilestoneEventTier milestone_8;
        public CharacterUnlockToken token;
        public UIButton btnInfo;
        public UIButton btnClose;
        /// <summary>
        /// Two cancellation handles are kept here: a System.Threading CancellationTokenSource and
        /// the engine's TweenCancellationToken.
        /// </summary>
        private CancellationTokenSource cts;
        private TweenCancellationToken tct;
        /// <summary>
        /// List&lt;object&gt; lets the list mix display items of different types.
        /// </summary>
        private List<object> fadeObjects;
        private CollectionSagaMapEvent collectionSagaMapEvent;
        private GameObject characterObject;
        private ChestContentTooltipBubble chestContentTooltipBubble;
        private Bitmap topMask;

        /// <summary>
        /// Get-only auto-properties like this one and the two below hold whatever a constructor
        /// assigns and zero otherwise, and no other method can change them.
        /// </summary>
        private int CurrentMilestoneProgress { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        private int CurrentRequiredTokenCount { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        private int CurrentTokenProgress { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MilestoneEventMap(CollectionSagaMapEvent collectionSagaMapEvent)
        {
        }

        /// <summary>
        /// A second, parameterless constructor, so a screen made this way receives no
        /// CollectionSagaMapEvent from its caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MilestoneEventMap()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IconChest_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MilestoneEventMap_EnterFrame(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnInfo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitProgressBar()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMilestones()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateCharacterPosition()
        {
        }

        /// <summary>
        /// toNewProgress defaults to false, so a call with no argument passes false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateProgressBarValue(bool toNewProgress = false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateProgressText()
        {
        }

        /// <summary>
        /// Because it is async void, callers cannot await it or see when it finishes. An exception
        /// thrown after its first await is raised on the captured synchronization context and does
        /// not reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void ShowRewardingAnimation()
        {
        }

        /// <summary>
        /// Its sender and EventArgs parameters fit the EventHandler shape, so async void lets it
        /// attach to an event directly. It follows the same completion and exception rules as
        /// ShowRewardingAnimation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnFocusInFromReward(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowEventCompleted()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClaimAllUnclaimedRewards()
        {
        }

        /// <summary>
        /// showAnimation lets the caller choose between an animated and a non-animated display of
        /// the token tick.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTokenTick(bool showAnimation)
        {
        }

        /// <summary>
        /// Get-only auto-property, so it starts as null and can be given a value only inside a
        /// constructor.
        /// </summary>
        public override InteractiveObject BackKeyHandler { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
