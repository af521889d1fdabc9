/*
 * An overlay shown while a board rearrange booster is in use. OnAddedToStack takes the booster
 * from the first push argument. While the overlay is focused, it listens to its cancel button, the
 * booster's Deactivated event and the level's LevelEnding event. Tapping cancel only deactivates
 * the booster; the booster's Deactivated event is what closes the overlay. The end of a level
 * closes it the same way. Show and Hide play fly-in and fly-out animations on bgTop, and Close
 * pops the view stack only while this overlay is the top view.
 */
using System.Collections.Generic;
using Game.Boosters;
using Game.LevelEnd;
using Game.Scripts;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Screens
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Controls;
    using UserInterface.Components;

    public class BoardRearrangeHelper : UIMenu, IFastAccess
    {
        public MovieClip bgTop;
        public UIButton btnCancel;
        public MovieClip panel;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textDesc;
        private BoardRearrangeBooster boardRearrangeBooster;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public BoardRearrangeHelper()
        {
            __FastAccessMap = IFastAccessHelpers.CreateMap(__FastAccessMap, base.GetType());
        }

        #region IFastAccess Members

        /// <summary>
        /// Binds a child display object to its field by token. Tokens that are not listed are
        /// ignored because the switch has no default branch. A value of the wrong type makes its
        /// explicit cast throw InvalidCastException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch ((TokensToPowerSets)token)
            {
                //@BEGIN_TOKEN_SWITCH@
                case TokensToPowerSets.bga: this.bgTop = (MovieClip)value; break;
                case TokensToPowerSets.bgb: this.btnCancel = (UIButton)value; break;
                case TokensToPowerSets.bgc: this.panel = (MovieClip)value; break;
                case TokensToPowerSets.bgd: this.textDesc = (Ixtarex.Engine.UI.Flash.Text.Textfield)value; break;
                //@END_TOKEN_SWITCH@
            }
        }
        #endregion

        protected override void ChildrenInit()
        {
            this.textDesc.htmlText = Localization.Get("/UI/Match_3/LevelDialogs/13284");
            this.btnCancel.SetText(Localization.Get("/UI/Match_3/Generic/13064"));
            
            // The order matters here: bgTop's children are hidden first, and then bgTop itself is
            // made visible, so only the container shows until an animation reveals the rest.
            this.bgTop.SetVisibleChildren(false);
            this.bgTop.Visible = true;
            // The base initialization runs after the texts have been set.
            base.ChildrenInit();
        }

        /// <summary>
        /// This dereferences boardRearrangeBooster, so focus can only be gained after
        /// OnAddedToStack has stored the booster.
        /// </summary>
        protected override void AddFocusedListeners()
        {
            this.btnCancel.TouchTap += this.BtnCancel_TouchTap;
            this.boardRearrangeBooster.Deactivated += OnRearrangeBoosterDeactivated;
            GameGlobals.gGame.gameLogic.LevelEnding += OnLevelEnding;
        }

        /// <summary>
        /// This mirrors AddFocusedListeners so that handlers do not pile up across focus changes.
        /// It also dereferences the booster, so it has to run before OnRemovedFromStack clears that
        /// reference.
        /// </summary>
        protected override void RemoveFocusedListeners()
        {
            this.btnCancel.TouchTap -= this.BtnCancel_TouchTap;
            this.boardRearrangeBooster.Deactivated -= OnRearrangeBoosterDeactivated;
            GameGlobals.gGame.gameLogic.LevelEnding -= OnLevelEnding;
        }
        
        public override void OnAddedToStack(ViewsStackActionArgs<Menu> actionArgs)
        {
            // Args[0] must be a BoardRearrangeBooster, or the cast throws. The field is set before
            // the base method runs.
            this.boardRearrangeBooster = (BoardRearrangeBooster)actionArgs.Args[0];
            base.OnAddedToStack(actionArgs);
        }

        public override void OnRemovedFromStack(ViewsStackActionArgs<Menu> actionArgs)
        {
            // Clearing the reference here means that no focused-listener call may follow removal
            // from the stack.
            this.boardRearrangeBooster = null;
            base.OnRemovedFromStack(actionArgs);
        }

        public override void Show()
        {
            if (bgTop != null)
            {
                // If bgTop has not been bound yet, no animation plays.
                AnimationUtils.PlayAnimation(bgTop, "OverlayFlyInUp", GameConstants.GENERAL_ANIMATION_SPEED_IN, DelegatesCache.OnOverlayHideCompleted);
            }
        }

        public override void Hide()
        {
            if (bgTop != null)
            {
                AnimationUtils.PlayAnimation(bgTop, "OverlayFlyOutUp", GameConstants.GENERAL_ANIMATION_SPEED_OUT, DelegatesCache.OnOverlayHideCompleted);
            }
        }
        
        private void BtnCancel_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Cancel does not close the overlay directly. Closing follows from the booster's
            // Deactivated event, which calls OnRearrangeBoosterDeactivated.
            boardRearrangeBooster.Deactivate();
        }

        private void OnRearrangeBoosterDeactivated()
        {
            Close();
        }
        
        private void Close()
        {
            // Both deactivation and level end can call Close. This check makes sure that Pop
            // removes this overlay only, and never a different view that is on top.
            if (ViewStack.Current is BoardRearrangeHelper)
		    {
			    ViewStack.Pop();
		    }
        }

        private void OnLevelEnding(LevelEndSequence obj)
        {
            Close();
        }
        
        /// <summary>
        /// The back key is mapped to the cancel button, so pressing back also deactivates the
        /// booster.
        /// </summary>
        public override InteractiveObject BackKeyHandler
        {
            get { return this.btnCancel; }
        }
    }
}
