/*
 * A screen announcing new levels, with a play button and a close button. Both handlers act only on
 * the END phase of a tap: close pops the UI back to its root, and play does the same and then puts
 * a new IncrementalPack on the stage. The back key acts like close. Handlers are attached on
 * entering the stage and removed on leaving it, and each resize lays out the background, title,
 * play and close buttons.
 */
using System;
using UserInterface.Components;
using UserInterface.Screens;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Screens
{
    public class PostProgressNewLevels : UIMenu
    {
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;
        public MovieClip render;
        public UIButton btnPlay;
        public UIButton btnClose;
        private List<GameObject> fadeObjects;

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            this.btnPlay.TouchTap += BtnPlay_TouchTap;
            this.btnClose.TouchTap += BtnClose_TouchTap;
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            this.btnPlay.TouchTap -= BtnPlay_TouchTap;
            this.btnClose.TouchTap -= BtnClose_TouchTap;
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            this.bg.ApplyOffset(this.Ctx.uiContext.Offset);
            this.Ctx.uiContext.ApplyOffsetBottomScreen(this.textTitle);

            float shift = 100f;
            float w, h;
            this.Ctx.uiContext.GetGameObjectSize(this.btnPlay, out w, out h);
            // Play sits at x 0 and four button heights above the bg's larger-y edge, e.g. bg.y 0,
            // height 800, h 60 gives 400 - 240 = 160.
            this.btnPlay.x = 0f;
            this.btnPlay.y = this.bg.y + this.bg.height * 0.5f - h*4f;
            this.Ctx.uiContext.GetGameObjectSize(this.btnClose, out w, out h);
            // Close is inset by its size plus 100 from the bg's right edge and smaller-y edge, as
            // in the other post-progress screens.
            this.btnClose.x = (this.bg.x + this.bg.width * 0.5f) - (w + shift);
            this.btnClose.y = (this.bg.y - this.bg.height * 0.5f) + (h + shift);
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.type == TouchEvent.END)
            {
                this.Ctx.uiContext.PopToRoot();
            }
        }

        private void BtnPlay_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.type == TouchEvent.END)
            {
                // The UI is first popped to the root, and only afterwards is the IncrementalPack
                // added to the stage.
                this.Ctx.uiContext.PopToRoot();
                this.Ctx.uiContext.Stage.AddChild(new IncrementalPack());
            }
        }

        public override InteractiveObject BackKeyHandler
        {
            get
            {
                // Back does what close does, but in the getter; returning null hands no button
                // back to be tapped.
                this.Ctx.uiContext.PopToRoot();
                return null;
            }
        }
    }
}
