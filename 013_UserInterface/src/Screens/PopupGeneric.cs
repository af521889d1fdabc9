using Game;
using Game.Components.PostProcess;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Screens
{
    /// <summary>
    /// Pop up with a text, a close button and optional buttons.
    /// </summary>
    public class PopupGeneric : UIMenu
    {
        private UIButton[] Buttons;
        public Textfield tf;
        public TemplateBg bg;
        public MovieClip bgText;
        public MovieClip panel;
        public UIButton btnClose;
        public UIButton btnOK;
        public UIButton btnNO;
        private readonly PopupBlur popupBlur;
        private ScrollableTextfield scrollingText = null;
        private bool isAcceptBackKey;
        private string text;
        private bool isLocIdText;

        /// <summary>
        /// The popup's name while no one has taken its answer; whoever takes it clears the name.
        /// </summary>
        private const string PopupName = "popupGeneric";
        private Action action;
        private Action closeAction;
        private readonly ShowPopupSettings settings;

        /// <summary>
        /// Raised when one of the popup's buttons is tapped, before the popup runs the action of
        /// that button: the tapped button is the event's tapped object, the popup its current target.
        /// </summary>
        public event TouchEventHandler OnTouch;

        /// <summary>
        /// The setter ignores the assigned value, so setting this property has no effect.
        /// </summary>
        public int BackKeyHandlerIdx
        {
            set { }
        }

        /// <summary>
        /// The blur exists only when showBlur is true. Otherwise popupBlur stays null, and every
        /// later use checks for that. When accBackKey is false, BackKeyHandler returns null without
        /// closing.
        /// </summary>
        public PopupGeneric(bool showBlur = true, bool accBackKey = true) : base(PopupName)
        {
            isAcceptBackKey = accBackKey;
            AddedToStage += OnAddedToStage;
            if (showBlur)
            {
                this.popupBlur = new PopupBlur();
                GameApplication.Instance?.World?.Root?.AddComponent(this.popupBlur);
            }
        }

        public PopupGeneric(ShowPopupSettings settings) : this()
        {
            this.settings = settings;
        }

        protected override async void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            this.btnClose.TouchTap += this.BtnClose_TouchTap;
            this.Ctx.localization.AnyLanguageChanged += this.LanguageChanged;
            // The blur is closed and its buffer captured only after the background show task
            // completes.
            await this.bg.TaskShow(1f, 0.2f);
            if (this.popupBlur != null)
            {
                this.popupBlur.Close();
                await this.popupBlur.BufferCapture();
            }
        }

        private void LanguageChanged(Culture? from, Culture to)
        {
            if (isLocIdText)
            {
                tf.Text = this.Ctx.localization.GetString(text);
            }
        }

        /// <summary>
        /// SetText shows the localized string for an id, and the id itself is stored afterwards
        /// with the flag. LanguageChanged looks
        /// the text up again through localization only while the flag is true.
        /// </summary>
        public void RefreshText(string text, bool isLocIdText = false)
        {
            SetText(isLocIdText ? this.Ctx.localization.GetString(text) : text);
            this.text = text;
            this.isLocIdText = isLocIdText;
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            if(this.popupBlur != null)
                this.popupBlur.BufferCapture();
            this.bg.X = this.Ctx.uiContext.ScreenWidth * 0.5f;
            this.bg.Y = this.Ctx.uiContext.ScreenHeight * 0.5f + this.Ctx.uiContext.Offset;

            float width, height;
            float pad;

            this.Ctx.uiContext.GetGameObjectSize(this.bgText, out width, out height);
            pad = this.Ctx.uiContext.bottomPadding / this.Ctx.uiContext.refDeviceHeight;
            this.bgText.x = this.bg.X;
            this.bgText.y = this.bg.Y - 30f;

            this.tf.Width = width - 50f;
            this.tf.Height = height - 30f;
            this.tf.X = this.bgText.x - this.tf.Width * 0.5f;
            this.tf.Y = this.bgText.y - this.tf.Height * 0.5f;

            this.Ctx.uiContext.GetGameObjectSize(this.btnClose, out width, out height);
            pad = this.Ctx.uiContext.bottomPadding / this.Ctx.uiContext.refDeviceHeight;
            this.btnClose.x = (this.panel.x + this.panel.width * 0.5f) - 45f;
            this.btnClose.y = (this.panel.y - this.panel.height * 0.5f) + 60f;

            float cx = 0f;
            float cy = 30f;
            float sp = 120f;
            this.Ctx.uiContext.GetGameObjectSize(this.panel, out width, out height);
            // Buttons is null until AddButtons runs, so the loop then walks an empty array. Null
            // or hidden buttons are skipped and take no space. Each visible button moves the next
            // one right by its width plus 120. For example, two visible buttons 200 wide land at x
            // 0 and x 320.
            foreach (var b in this.Buttons ?? new UIButton[0])
            {
                if (b == null || !b.Visible)
                {
                    continue;
                }

                float bw, bh;
                this.Ctx.uiContext.GetGameObjectSize(b, out bw, out bh);
                b.x = cx;
                b.y = cy + this.panel.y - this.panel.height * 0.5f;
                cx += bw + sp;
            }


        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            btnClose.DelayTouchProcessed(0.1f);
            // Taps are ignored while the close button is not fully opaque.
            if (btnClose.Alpha < 1f)
            {
                return;
            }
            this.bg.TaskHide(2f, 0.2f);
            this.Answer(this.btnClose, this.closeAction ?? this.action);

            this.Close();
        }

        /// <summary>
        /// Tells the listeners which button was tapped; the action then runs only if no listener
        /// took the answer (each clears the popup's name when it does).
        /// </summary>
        private void Answer(UIButton button, Action answerAction)
        {
            var touchEvent = new TouchEventArgs(TouchEventArgs.TOUCH_TAP);
            touchEvent.Target = button;
            touchEvent.CurrentTarget = this;
            this.OnTouch?.Invoke(this, touchEvent);
            if (this.Name == PopupName)
            {
                answerAction?.Invoke();
            }
        }

        /// <summary>
        /// Gives the popup its answer buttons (btnOK, and btnNO when a label is given for it): a tap
        /// answers with the action and closes the popup.
        /// </summary>
        private void SetAnswerButtons(Action action, string okLabelId, string noLabelId = null)
        {
            this.action = action;
            var descriptors = new List<UIButtonDescriptor> { new UIButtonDescriptor("btnOK", okLabelId, null) };
            if (noLabelId != null)
            {
                descriptors.Add(new UIButtonDescriptor("btnNO", noLabelId, null));
            }
            this.AddButtons(descriptors.ToArray());
            foreach (var button in this.Buttons)
            {
                if (button.Name == "btnOK")
                {
                    this.btnOK = button;
                }
                else if (button.Name == "btnNO")
                {
                    this.btnNO = button;
                }
                var tapped = button;
                tapped.TouchTap += (sender, e) =>
                {
                    this.Answer(tapped, this.action);
                    this.Close();
                };
            }
        }

        public void SetActionBtn(Action action)
        {
            this.SetAnswerButtons(action, "UI_OK");
        }

        public void SetActionBtnWithNewLabel(Action action, string label)
        {
            this.SetAnswerButtons(action, "UI_OK");
            this.btnOK.SetText(label);
        }

        public void SetCoinsActionBtn(Action action)
        {
            this.SetAnswerButtons(action, "UI_COINS");
        }

        public void SetOkCancelActionBtn(Action action)
        {
            this.SetAnswerButtons(action, "UI_YES", "UI_CANCEL");
        }

        public void SetRetryActionBtn(Action action)
        {
            this.SetAnswerButtons(action, "UI_RETRY");
        }

        public void SetAccBtnBackKey(bool accBackKey)
        {
            this.isAcceptBackKey = accBackKey;
        }

        /// <summary>
        /// The back key leaves the popup open.
        /// </summary>
        public void SetBackKeyPrevention()
        {
            this.isAcceptBackKey = false;
        }

        /// <summary>
        /// A popup that waits on a connection: the message, and the close button when enabled. Closing
        /// it gives up (errorAction); an answer button, if one is added, answers with onDone.
        /// </summary>
        public void SetIncrementalLoadingText(string message, Action onDone, Action errorAction, bool enableCloseButton)
        {
            this.SetText(message);
            this.action = onDone;
            this.closeAction = errorAction;
            this.ShowCloseButton(enableCloseButton);
        }

        /// <summary>
        /// A title above the text; with showOkButton an OK button that only closes the popup.
        /// </summary>
        public void SetText(string title, string desc, bool showOkButton = false)
        {
            this.SetText(string.IsNullOrEmpty(title) ? desc : title + "\n" + desc);
            if (showOkButton)
            {
                this.SetActionBtn(null);
            }
        }

        /// <summary>
        /// The popup that offers to download the content packs named (btnOK), or that tells the text
        /// given.
        /// </summary>
        public void SetDLCText(IEnumerable<string> resourceIds, string text = null)
        {
            if (text != null)
            {
                this.SetText(text);
                return;
            }
            this.SetText(this.Ctx.localization.GetString("UI_DLC_DOWNLOAD") + "\n" + string.Join(", ", resourceIds ?? new string[0]));
            this.SetAnswerButtons(null, "UI_DOWNLOAD");
        }

        /// <summary>
        /// The popup that asks to check the internet connection.
        /// </summary>
        public void SetWifiText()
        {
            this.RefreshText(this.Ctx.localization.GetString("TXT_CHECK_INTERNET"));
        }

        public void SetText(string desc)
        {
            this.text = desc;
            // The width read before the text assignment is restored after it, so the layout width
            // set in OnResize is kept.
            var width = this.tf.Width;
            this.tf.Text = desc;
            this.tf.Width = width;
        }

        public void ShowCloseButton(bool visible)
        {
            this.btnClose.Visible = visible;
        }

        public void AddButtons(UIButtonDescriptor[] descriptors)
        {
            // Only the first call creates buttons, and later calls are ignored. A null descriptor
            // array gives an empty button array.
            if (this.Buttons != null)
            {
                return;
            }
            this.Buttons = new UIButton[descriptors?.Length ?? 0];
            for (int i = 0; i < this.Buttons.Length; ++i)
            {
                var b = descriptors[i];
                var button = new UIButton(b);
                button.TouchTap += (sender, e) =>
                {
                    // Only the END phase of a touch invokes OnClick. Each handler captures its own
                    // descriptor because b is declared inside the loop.
                    if (e.type != TouchEvent.END) return;
                    b.OnClick?.Invoke();
                };
                this.AddChild(button);
                this.Buttons[i] = button;
            }
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            AddedToStage -= this.OnAddedToStage;
            RemovedFromStage -= this.OnRemovedFromStage;
            Ctx.localization.AnyLanguageChanged -= LanguageChanged;
            if(this.popupBlur != null)
                this.popupBlur.Open();
            this.btnClose.TouchTap -= this.BtnClose_TouchTap;
			this.Ctx.uiContext.ResetScreen();
            if (this.settings != null && this.settings.ShouldEnableUIAfterRemove)
            {
                TouchHandler.Instance.enabled = true;
            }
        }

        private void Close()
        {
            btnClose.TouchTap -= BtnClose_TouchTap;
            RemovedFromStage -= this.OnRemovedFromStage;
            this.Ctx.uiContext.ResetScreen();
        }

        public override InteractiveObject BackKeyHandler
        {
            get
            {
                if (isAcceptBackKey == false)
                {
                    return null;
                }
                // Reading this property closes the popup when the back key is accepted.
                this.Close();
                return this.OnBackKey;
            }
        }

        /// <summary>
        /// The button the back key taps: the close button.
        /// </summary>
        private InteractiveObject OnBackKey
        {
            get { return this.btnClose; }
        }
    }
}
