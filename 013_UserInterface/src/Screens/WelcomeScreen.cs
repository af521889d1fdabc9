/*
 * Welcome panel that shows a title and a description passed in by the caller. On staging it
 * dresses itself in the current item of every slot of the player's current outfit. The accept
 * button or the back key closes it.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using System.Linq;
using Ixtarex.Aspects;

namespace UserInterface.Screens
{
    public class WelcomeScreen : UIMenu
    {
        public TemplateBg bg;
        public MovieClip bgPanel;
        public Textfield textTitle;
        public Textfield textDesc;
        public UIButton btnAccept;
        public MovieClip render;

        private string title;
        private string description;

		public WelcomeScreen(string title, string description): base("WelcomePanel", true, GlobalUIManager.GetMenuPath("Menu/WelcomeMenu"))
        {
            // The texts are kept here and written into the text fields only when the panel is
            // added to the stage.
            this.title = title;
            this.description = description;
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            this.textTitle.text = this.title;
            this.textDesc.text = this.description;

            this.btnAccept.TouchTap += this.BtnAccept_TouchTap;

            // Each outfit slot contributes its CurrentItem, in slot order, as the set of items to
            // wear.
            this.Dress(GenericUIManager.Instance.CurrentPlayerOutfit.Slots.Select(x => x.CurrentItem).ToArray());
        }

        private void BtnAccept_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            this.Close();
        }

        private void Close()
        {
            // The handler detaches before KillMySelf, so further taps do nothing while the panel
            // goes away.
            this.btnAccept.TouchTap -= this.BtnAccept_TouchTap;
            this.KillMySelf();
        }

        /// <summary>
        /// The back key is routed to the accept button, which closes the panel.
        /// </summary>
        public override InteractiveObject BackKeyHandler => this.btnAccept;

    }
}
