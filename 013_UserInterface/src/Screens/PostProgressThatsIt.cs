/*
 * A closing screen shown when there is no further progress: it loads "2d_stand_still.bin" from the
 * render clip's path on entering the stage. The close button removes the screen from the stage.
 * The back key sends a synthetic END tap through the same handler, so both paths share the same
 * alpha check. The close handler is attached on adding and detached on removal, and each resize
 * places the background, title and close button.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Screens;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Screens
{
    public class PostProgressThatsIt : UIMenu
    {
        public TemplateBg bg;
        public MovieClip render;
        public Textfield textTitle;
        public Textfield textDesc;
        public UIButton btnClose;
        private List<GameObject> fadeObjects;

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            this.btnClose.TouchTap += BtnClose_TouchTap;
            Fs.LoadAsync<GameObject>(this.render.LocalPath + "2d_stand_still.bin", this.fadeObjects, null).ContinueWith(
                task =>
                {
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            this.btnClose.TouchTap -= BtnClose_TouchTap;
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            this.bg.ApplyOffset(this.Ctx.uiContext.Offset);
            this.Ctx.uiContext.ApplyOffsetBottomScreen(this.textTitle);

            float shift = 100f;
            float w, h;
            this.Ctx.uiContext.GetGameObjectSize(this.btnClose, out w, out h);
            // Inset by the button size plus 100 from the bg's right edge and smaller-y edge, e.g.
            // bg.x 0, width 1000, w 80 gives 320.
            this.btnClose.x = (this.bg.x + this.bg.width * 0.5f) - (w + shift);
            this.btnClose.y = (this.bg.y - this.bg.height * 0.5f) + (h + shift);
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // A button below full alpha is still fading, so the tap is ignored; the event type is
            // not checked here.
            if (btnClose.Alpha < 1f)
            {
                return;
            }

            // Removing this screen from the stage fires OnRemovedFromStage, which detaches the
            // close handler.
            Ctx.uiContext.Stage.RemoveChild(this);
        }

        public override InteractiveObject BackKeyHandler
        {
            get
            {
                if (this.btnClose != null)
                    this.BtnClose_TouchTap(this, new TouchEventArgs(-999, TouchEvent.END, new Vector2(-9999f,-9999f), new Vector2(), Vector2.Zero));

                return null;
            }
        }
    }
}
