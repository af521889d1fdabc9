/*
 * Declares a UIMenu info screen for one CollectionSagaMapEvent, which is passed to the constructor
 * and stored in milestoneEvent. It holds text fields, a progress bar, icons, arrows and a close
 * button, plus a CancellationTokenSource and a list of fade objects. OnAddedToStage and
 * OnRemovedFromStage are the stage lifecycle overrides. BackKeyHandler is a get-only override that
 * returns an InteractiveObject for the back key.
 */
namespace UserInterface.Screens
{
    using Game;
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
    using UserInterface.MovieClips;

    public class MilestoneEventInfo : UIMenu
    {
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;
        public Textfield textOne;
        public Textfield textTwo;
        public Textfield textThree;
        public Textfield textFirstTry;
        public UIProgressBar progressBar;
        public UIButton btnClose;
        public MovieClip render;
        public MovieClip reward;
        public MovieClip iconDouble;
        public MovieClip stars;
        public MovieClip iconChest;
        public MovieClip arrow1;
        public MovieClip arrow2;
        public MovieClip iconEvent;
        /// <summary>
        /// A CancellationTokenSource signals cancellation to every token taken from it, so
        /// cancelling it affects all work that was given one of those tokens.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// List&lt;object&gt; lets the list mix display items of different types.
        /// </summary>
        private List<object> fadeObjects;
        private CollectionSagaMapEvent milestoneEvent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MilestoneEventInfo(CollectionSagaMapEvent milestoneEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Get-only auto-property, so it starts as null and can be given a value only inside a
        /// constructor.
        /// </summary>
        public override InteractiveObject BackKeyHandler { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
