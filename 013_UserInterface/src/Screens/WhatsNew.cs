/*
 * Paged "What's New" popup. The page count comes from the WhatsNew API. Arrow taps and horizontal
 * drags swap in a new WhatsNewContent panel that slides in from one stage width away while the old
 * one slides out, and CurrentIndex wraps around at both ends. A drag subscribes to stage move and
 * end events and rubber-bands at the first and last pages. The panel's touch-begin handler is
 * detached for the drag and re-attached after a tween. Closing, by button or when the current
 * panel raises PAGE_POP, marks the news as seen and plays a final swipe before the screen kills
 * itself.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.MovieClips;
using Ixtarex.Aspects;

namespace UserInterface.Screens
{
    public class WhatsNew : UIMenu
    {
        /// <summary>
        /// Duration passed to every tween here. The final hide waits twice this value.
        /// </summary>
        private const float AnimTime = 400f;
        public TemplateBg bg;
        public UIButton btnClose;
        public WhatsNewContent panel;
        public Textfield textWhatsNew;
        public UIButton btnLeft;
        public UIButton btnRight;
        public MovieClip dotsArea;

        private PageDots pageDots;
        private int pages;
        private int CurrentIndex = 0;

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            this.SetupPage();

            this.btnClose.TouchTap += this.BtnClose_TouchTap;
            this.btnLeft.TouchTap += BtnLeft_TouchTap;
            this.btnRight.TouchTap += BtnRight_TouchTap;
            this.panel.TouchBegin += Panel_TouchBegin;
        }

        private void SetupPage()
        {
            // The same count is stored on the panel and on the screen. The screen's copy is the
            // modulus used for index wrapping.
            this.panel.pages = GenericUIManager.Instance.MApi.WhatsNew.GetPages(false);
            this.pages = this.panel.pages;
            this.panel.LoadNextPageContent();
            // With exactly one page, both arrows are hidden, so only drags and close remain.
            if (this.pages == 1)
            {
                this.btnLeft.visible = false;
                this.btnRight.visible = false;
            }
        }

        private void BtnLeft_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Both arrow handlers set btnRight's mouseEnabled, which is true only when there is
            // more than one page.
            this.btnRight.mouseEnabled = this.panel.pages > 1;
            this.SwipeAnimatePanel(true);
            this.pageDots.updateDot();
        }

        private void BtnRight_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            this.btnRight.mouseEnabled = this.panel.pages > 1;
            this.SwipeAnimatePanel(false);
            this.pageDots.updateDot();
        }

        private void Panel_TouchBegin(object sender, TouchEventArgs touchEvent)
        {
            // The touch-begin handler detaches itself, so one drag subscribes to stage move and
            // end exactly once.
            this.stage.TouchMove += this.Stage_TouchMove;
            this.stage.TouchEnd += this.Stage_TouchEnd;
            this.panel.TouchBegin -= Panel_TouchBegin;
        }

        private void Stage_TouchMove(object sender, TouchEventArgs touchEvent)
        {
            const float factor = 0.3f;
            // The panel follows the finger only when there are more than two pages, or two pages
            // with the first one showing.
            if (this.panel.pages > 2 || (this.panel.pages > 1 && this.CurrentIndex < 1))
            {
                this.panel.x = touchEvent.StageX - this.panel.action_start_X;
            }

            // Rubber band on the first page: when the panel is more than 10 short of its start,
            // each move pulls it 30% toward half the stage width past the start. Example: stage
            // width 800, start 0, x -100 gives 0.3*400 + 0.7*(-100) = 50.
            if (this.CurrentIndex < 1 && this.panel.x < this.panel.action_start_X + 10)
            {
                this.panel.x = (this.stage.StageWidth / 2 + this.panel.action_start_X) * factor + this.panel.x * (1 - factor);
            }
            // On the last page, dragging past the start shrinks x by 30% on each move.
            if (this.CurrentIndex > this.panel.pages - 2 && this.panel.x > this.panel.action_start_X)
            {
                this.panel.x *= (1 - factor);
            }
        }

        private void Stage_TouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // The release position is compared with the start. A positive offset goes to the
            // previous page, a negative one to the next page, and zero re-centers the panel.
            if (this.panel.x > this.panel.action_start_X)    // leftSwipe
            {
                if (this.panel.pages > 1)
                {
                    this.SwipeAnimatePanel(true);
                    this.pageDots.updateDot();
                }
            }
            else if (this.panel.x < this.panel.action_start_X)    // rightSwipe
            {
                if (this.panel.pages > 1)
                {
                    this.SwipeAnimatePanel(false);
                    this.pageDots.updateDot();
                }
            }
            else
            {
                this.CenterPanel();
            }

            this.stage.TouchMove -= this.Stage_TouchMove;
            this.stage.TouchEnd -= this.Stage_TouchEnd;
            this.panel.TouchBegin -= Panel_TouchBegin;
            // The -= before += keeps the callback from adding a second subscription when
            // touch-begin is already attached.
            this.GoTweenSystem.addTween(0, AnimTime, delegate (object a) { this.panel.TouchBegin -= Panel_TouchBegin; this.panel.TouchBegin += Panel_TouchBegin; }, this);

        }

        private void CenterPanel()
        {
            this.panel.setXY(this.panel.action_start_X, this.panel.y);
        }

        private void SwipeAnimatePanel(bool toTheLeft)
        {
            var step = this.panel.stage.StageWidth;
            // The field is replaced by a new panel, and the old one is kept only for its slide-out
            // tween.
            var oldPanel = this.panel;
            this.panel = new WhatsNewContent();
            this.panel.pages = oldPanel.pages;
            // Only the newest panel listens for PAGE_POP, so an old panel popping cannot close the
            // screen.
            oldPanel.removeEventListener(WhatsNewContent.PAGE_POP, OnContentEndPop);

            if (toTheLeft)
            {
                // Example: with 3 pages, index 0 becomes (0 - 1 + 3) % 3 = 2.
                this.CurrentIndex = (this.CurrentIndex - 1 + this.pages) % this.pages;
                this.panel.x = oldPanel.action_start_X - step;
            }
            else
            {
                // Going right wraps around. Example: with 3 pages, index 2 becomes 0. Going left
                // wraps around as well.
                this.CurrentIndex = (this.CurrentIndex + 1) % this.pages;
                // The new panel starts one stage width beyond the old start position, on the side
                // it slides in from.
                this.panel.x = oldPanel.action_start_X + step;
            }

            this.panel.initText();
            this.panel.LoadPageContent(this.CurrentIndex);
            this.textWhatsNew.replaceText(0, this.textWhatsNew.GetTextFormat().end_index, GenericUIManager.Instance.LocalizationManager.GetTranslationByCode("UI_WHATS_NEW"));
            this.addChild(this.panel);
            // The panel is inserted just below textWhatsNew, so the title stays drawn above it.
            this.SetChildIndex(this.panel, this.GetChildIndex(this.textWhatsNew) - 1);
            // When the old panel's tween finishes, a second tween runs and its callback
            // re-attaches touch-begin to the current panel.
            this.GoTweenSystem.addTween(-step * (toTheLeft ? -1 : 1), AnimTime, delegate (object x) { this.GoTweenSystem.addTween(oldPanel.action_start_X, AnimTime, delegate (object a) { this.panel.TouchBegin -= Panel_TouchBegin; this.panel.TouchBegin += Panel_TouchBegin; }, this); }, oldPanel);
            this.GoTweenSystem.addTween(-step * (-(toTheLeft ? -1 : 1)), AnimTime, delegate (object x)
            {
                // After the new panel's first tween it starts listening for PAGE_POP and stops its
                // animations, and after one more tween it loads its next page content.
                this.panel.addEventListener(WhatsNewContent.PAGE_POP, OnContentEndPop);
                this.panel.StopAnimations();
                this.GoTweenSystem.addTween(this.panel.action_start_X, AnimTime, delegate (object a) { this.panel.LoadNextPageContent(); }, this);
            }, this.panel);
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            this.btnClose.TouchTap -= this.BtnClose_TouchTap;

            this.Close();
        }

        private void OnContentEndPop(object sender, EventArgs args)
        {
            // The player's routine queue count is decremented before closing, and no extra fade is
            // added.
            PlayerManager.instance.GetLocalPlayer().RoutineQueueCount--;
            this.Close(true);
        }

        private void Close(bool withoutAnim = false)
        {
            // Both close paths log the impression and set HasSeenWhatsNew before any animation
            // runs.
            GameLogManager.instance.AddIDKeyWithinSession("impression_popup_whats_new_close");
            PlayerManager.instance.GetLocalPlayer().HasSeenWhatsNew = true;
            if (withoutAnim)
            {
                this.StartHideAnim();
            }
            else
            {
                // The button path fades first and starts the hide from the fade callback.
                GenericUIManager.Instance.CentralEventSystem.Fade(1, this.StartHideAnim, .25f);
            }
        }

        private void StartHideAnim()
        {
            GenericUIManager.Instance.CentralEventSystem.Fade(1);
            // (pages + 1) % pages equals 1 % pages. Example: with 3 pages the index becomes 1, and
            // the swipe below moves it to 2.
            this.CurrentIndex = (this.pages + 1) % this.pages;
            this.SwipeAnimatePanel(false);

            // The kill waits twice AnimTime, enough for the final swipe's two chained tweens.
            this.GoTweenSystem.addTween(0, AnimTime * 2, delegate (object x)
            {
                this.KillMySelf();
            }, this);
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            // When the manager's current menu name contains "WhatsNew", marking the news as seen
            // is also queued on the player.
            if (GenericUIManager.Instance.CurrentMenu.IndexOf("WhatsNew") != -1)
            {
                PlayerManager.instance.GetLocalPlayer().Enqueue(new LocalPlayer.QueueItem(delegate
                {
                    PlayerManager.instance.GetLocalPlayer().HasSeenWhatsNew = true;
                }, 0));
            }

            base.OnRemovedFromStage(sender, e);
            // Only the arrow handlers are detached here. The close button detaches its own handler
            // when tapped.
            this.btnLeft.TouchTap -= BtnLeft_TouchTap;
            this.btnRight.TouchTap -= BtnRight_TouchTap;
        }
    }
}
