/*
 * Declares a UIMenu screen with a background panel, a header, three title and link text pairs, a
 * bottom text field and a close button, plus a list of fade objects. OnAddedToStage is its stage
 * lifecycle override. Closing is split between a touch-tap handler and a separate private Close
 * method, so other members can also call Close.
 */
namespace UserInterface.Screens
{
    using Game;
    using static Game.Constants;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Text;
    using System;
    using System.Collections.Generic;
    using UserInterface.Components;

    public class MoreInfo : UIMenu
    {
        public TemplateBg bg;
        public MovieClip bgPanel;
        public UITextField header;
        public Textfield textTitle1;
        public Textfield textTitle2;
        public Textfield textTitle3;
        public Textfield textLink1;
        public Textfield textLink2;
        public Textfield textLink3;
        public Textfield textBottom;
        public UIButton btnClose;
        private List<object> fadeObjects;

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

        private void StartShowAnimation()
        {
        }

        private void ButtonClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        private void Close()
        {
        }
    }
}
