/*
 * Debug screen with a back button and one tappable clip. Tapping the clip refreshes the HUD and
 * dresses the current player outfit with the outfit whose name matches that clip's name.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Screens
{
    public class TestScreen: UIMenu
    {
        public btnBack btnBack;
        public MovieClip testValami;

		/// <summary>
		/// The menu asset is loaded from the "TestMenu/TestScreen" path.
		/// </summary>
		public TestScreen(): base(false, GlobalUIManager.GetMenuPath("TestMenu/TestScreen"))
        {
        }
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            // Both handlers are attached each time the screen is staged. The back handler
            // detaches itself, the other one is detached when the screen leaves the stage.
            btnBack.TouchTap += this.BtnBack_TouchTap;
            testValami.TouchTap += this.TestValami_TouchTap;
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            testValami.TouchTap -= this.TestValami_TouchTap;
        }

        private void BtnBack_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            btnBack.TouchTap -= this.BtnBack_TouchTap;
            // The handler detaches before KillMySelf, so another tap while the screen is closing
            // does not run it again.
            KillMySelf(sender);
        }

        private void TestValami_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            this.RefreshHUD();
            // The lookup key is the clip's instance name, so renaming the clip in the asset
            // changes which outfit is worn.
            GenericUIManager.Instance.CurrentPlayerOutfit.Dress(new[] { GenericUIManager.Instance.Outfits.GetIfExists(testValami.name) });
        }
    }
}
