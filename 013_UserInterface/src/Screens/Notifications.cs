/*
 * Popup screen asking the player to enable notifications, with title and description text keys
 * supplied by the caller. The constructor only stores its arguments. OnAddedToStage then lays out
 * the controls in one of two fixed layouts, fills the text and builds two sprite objects from the
 * left and right render clips. It fades every control in, shifts the two clips outward and tweens
 * them with a stagger while notification dialog audio plays. The buttons close the popup, and some
 * push a Permission screen or open the platform's notification settings.
 */
using System;
using Game;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Ixtarex.Engine;
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Game.Components.Notifications;
using Game.DataTables;
using Ixtarex.Engine.UI.Animation;

namespace UserInterface.Screens
{
    public class Notifications : UIMenu, IFastAccess
    {
        public TemplateBg bg;

        public Textfield textTitle;
        public Textfield textDesc;
        public UIButton btnYes;
        public UIButton btnNo;
        public UIButton btnClose;
        public UIButton btnGoToSetting;
        public MovieClip renderLeft;
        public MovieClip renderRight;

        private GameObject mickeyObject;
        private GameObject minnieObject;

        /// <summary>
        /// Filled by AlignNotificationScreen and read by the fade loop in OnAddedToStage.
        /// </summary>
        private GameObject[] fadeObjects;

        private readonly string title;
        private readonly string description;
        /// <summary>
        /// Set once in the constructor. It picks the button layout and what the Yes button does.
        /// </summary>
        private bool IsGoToSetting;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        private NotificationController NotificationController => NotificationController.Instance;

        /// <summary>
        /// Does no display work here; child controls are positioned and filled only once the screen
        /// is added to the stage.
        /// </summary>
        internal Notifications (string title, string description, bool isGoToSetting = false) : base()
        {
            this.title = title;
            this.description = description;
            IsGoToSetting = isGoToSetting;
        }

        private void AlignNotificationScreen()
        {
            fadeObjects = new GameObject[]
            {
                renderLeft,
                renderRight,
                textTitle,
                textDesc,
                btnYes,
                btnNo,
                btnClose,
                btnGoToSetting
            };
            // Fixed screen-pixel coordinates that all layouts share.
            renderLeft.y = renderRight.y = 0;
            textTitle.y = 534;
            textDesc.y = 624;
            // Settings mode places Yes and GoToSetting side by side at y 835 and hides No and
            // Close. The other mode puts No at x 740 and Yes at x 1150, both at y 850, and hides
            // Close.
            if (IsGoToSetting)
            {
                btnYes.x = 720;
                btnYes.y = 835;
                btnGoToSetting.x = 1217;
                btnGoToSetting.y = 835;
                btnClose.visible = false;

                btnNo.visible = false;
            }
            else
            {
                btnYes.x = 1150;
                btnYes.y = 850;
                btnNo.x = 740;
                btnNo.y = 850;
                btnClose.visible = false;
            }
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            // Must run before the fade loop, because this call is what creates fadeObjects.
            AlignNotificationScreen();

            textTitle.text = title;
            textDesc.text = description;

            mickeyObject = new GameObject("MickeyTopLeft");
            var mickeyRenderer = mickeyObject.AddComponent<SpriteRenderer>();
            // A sorting order of -1 draws these sprites behind renderers with a higher order.
            mickeyRenderer.sortingOrder = -1;
            mickeyRenderer.sprite = new MovieClipSpriteProvider(renderLeft, "mickey_top_left").GetSprite();
            // Copies the clip's matrix so the sprite sits where the clip is drawn.
            mickeyRenderer.transform.localToWorldMatrix = renderLeft.matrix.ToUnityMatrix();

            minnieObject = new GameObject("MinnieTopRight");
            var minnieRenderer = minnieObject.AddComponent<SpriteRenderer>();
            minnieRenderer.sortingOrder = -1;
            minnieRenderer.sprite = new MovieClipSpriteProvider(renderRight, "minnie_top_right").GetSprite();
            minnieRenderer.transform.localToWorldMatrix = renderRight.matrix.ToUnityMatrix();

            // Each object keeps its current alpha as the fade target: an alpha of 1 is set to 0
            // and then faded back to 1 over 0.1 s.
            foreach (var o in fadeObjects)
            {
                var alpha = o.alpha;
                o.alpha = 0;
                o.FadeTo(alpha, 0.1f, "Linear");
            }

            // Shifts the clip left by 20% of (width + x). For example, width 400 and x 100 gives x
            // -= 100, so x becomes 0; that shifted x is then captured as the tween target.
            renderLeft.x -= (renderLeft.width + renderLeft.x) * 0.2f;
            var mickeyTarget = renderLeft.x;

            // Shifts the clip right by 20% of the gap to the screen's right edge. With a screen
            // width of 1920 and x 1520, x becomes 1600.
            renderRight.x += (ScreenMetrics.ScreenResolutionF.x - renderRight.x) * 0.2f;
            var minnieTarget = renderRight.x;

            // Minnie's tween starts 0.2 s after Mickey's (0.3 - 0.1) and lasts 0.7 s, so it ends
            // at 0.9 s.
            var mickeyTweenTime = 0.3f;
            var minnieTweenTime = 0.7f;
            var mickeyStudioBgMarks = new float[] { 0, 0.5f };

            // Any subtitle in progress is stopped before the marks 0 to 0.5 dialog starts.
            NotificationController.StopCurrentSubtitle();
            NotificationController.PlayDialogNotification(mickeyStudioBgMarks,3,true);

            Tween tween = TweenLite.To(renderLeft, mickeyTweenTime, new { x = mickeyTarget, EaseType = "Cubic.easeOut" });
            // When each tween starts it plays its wave dialog, and when it completes it clears the
            // clip's shader.
            tween.callbackScope = this;
            tween.onStart = WaveMickey;
            tween.onComplete = () => { renderLeft.shader = null; };

            tween = TweenLite.To(renderRight, minnieTweenTime, new { x = minnieTarget, EaseType = "Cubic.easeOut", delay = mickeyTweenTime - 0.1f });
            tween.callbackScope = this;
            tween.onStart = WaveMinnie;
            tween.onComplete = () => { renderRight.shader = null; };

        }

        /// <summary>
        /// Mickey plays the marks 0 to 0.5 and Minnie plays 0.5 to 1, each with argument 2.
        /// </summary>
        private void WaveMickey(object param)
        {
            NotificationController.PlayDialogNotification(
            new float[] { 0, 0.5f },2);
        }

        private void WaveMinnie(object param)
        {
            NotificationController.PlayDialogNotification(new float[] { 0.5f, 1 },2);
        }

        /// <summary>
        /// In settings mode this closes the popup, pushes Permission and opens the notification
        /// settings without playing a sound. Otherwise it plays the confirm sound, closes, pushes
        /// Permission and calls ShowNotification, which pushes another screen depending on the
        /// popup flag.
        /// </summary>
        private void BtnYes_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            if(IsGoToSetting)
            {
                Close();
                ApplicationManager.PushScreen(new Permission());
                // iOS gets a settings scheme; every other platform gets a package URI.
                Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? "App-Prefs:root&path=NOTIFICATIONS_ID/com.example.app" : "package:com.example.app");
                return;
            }
            AudioManager.Instance.PlaySFX(SFXId.VPClickConfirmPopupButton);
            Close();
            ApplicationManager.PushScreen(new Permission());
            NotificationTrigger.ShowNotification();
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
            } 
        }

        /// <summary>
        /// No and Close behave the same way: they play the small-button sound and close the popup.
        /// </summary>
        private void BtnNo_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            AudioManager.Instance.PlaySFX(SFXId.VPClickSmallButton);
            Close();
        }

        private void BtnGoToSetting_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            AudioManager.Instance.PlaySFX(SFXId.VPClickConfirmPopupButton);
            Close();
            ApplicationManager.PushScreen(new Permission());
            Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? "App-Prefs:root&path=NOTIFICATIONS_ID/com.example.app" : "package:com.example.app");
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            AudioManager.Instance.PlaySFX(SFXId.VPClickSmallButton);
            Close();
        }

        /// <summary>
        /// Handlers call this before PushScreen, so the removal happens while this popup is still
        /// the current screen.
        /// </summary>
        public void Close()
        {
            ApplicationManager.RemoveCurrentScreen();
        }

        /// <summary>
        /// The back key is handled by btnClose.
        /// </summary>
        public override InteractiveObject BackKeyHandler
        {
            get { return btnClose; }
        }
    }
}
