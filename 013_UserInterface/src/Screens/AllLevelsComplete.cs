/*
 * Celebration popup for finishing every level. When added it fits the background below the banner
 * offset, waits two seconds, spawns confetti, and fades in the title icons, description and
 * confirm button together. Confirming sets the completion and notification flags, requests an
 * autosave and removes the popup. On removal, scene states are marked ended unless a lives or
 * action-point message is still due.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game;
using Game.Characters.Animators;
using Game.DataTables;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
    public class AllLevelsComplete : UIMenu
    {
        public TemplateBg bg;
        public Textfield textTitle;
        public Textfield textDesc;
        public UIButton btnConfirm;
        public MovieClip renderCenter;
        public MovieClip renderLeft;
        public MovieClip renderRight;

        private List<object> fadeObjects;

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            StartShowAnimation();
        }

        /// <summary>
        /// Three confetti instances are parented under Menu_VFX; SetParent with false keeps each
        /// one's local transform rather than its world position.
        /// </summary>
        private void SpawnConfetti()
        {
            Instantiate("market_particles_confetti").transform.SetParent(gm_BaseObject().GetChild("Menu_VFX").transform, false);
            Instantiate("market_particles_confetti").transform.SetParent(gm_BaseObject().GetChild("Menu_VFX").transform, false);
            Instantiate("market_particles_confetti").transform.SetParent(gm_BaseObject().GetChild("Menu_VFX").transform, false);
        }

        private async void StartShowAnimation()
        {
            if (fadeObjects == null)
            {
                fadeObjects = new List<object>();

                fadeObjects.Add(textTitle);
                fadeObjects.Add(textDesc);
                fadeObjects.Add(btnConfirm);
                fadeObjects.Add("icn_lvlComplete_title");
                fadeObjects.Add("icn_lvlComplete_details_03");
                fadeObjects.Add("icn_lvlComplete_details_02");
            }

            var background = this.GetChild("background") as MovieClip;
            // Skipped when there is no child named background that is a MovieClip.
            if (background != null)
            {
                // Placed at the banner offset and shortened by it, so it fills the screen below
                // the banner; width and height are converted from screen size through DeviceScale
                // / Scale.
                background.y = Device.BannerHeightOffset;
                background.width = size().width * Device.DeviceScale / Device.Scale;
                background.height = size().height * Device.DeviceScale / Device.Scale - Device.BannerHeightOffset /* Banner Height */;
            }

            // Five fade-in tweens are queued: the three HubBg icons, the description and the
            // confirm button. textTitle is not among them.
            var tws = new List<TweenProperties>();
            var tw = new TweenProperties(this.GetChild("HubBg").GetChild("icn_lvlComplete_title"), 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(tw, true, false).Apply();
            tws.Add(tw);

            tw = new TweenProperties(this.GetChild("HubBg").GetChild("icn_lvlComplete_details_03"), 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(tw, true, false).Apply();
            tws.Add(tw);

            tw = new TweenProperties(this.GetChild("HubBg").GetChild("icn_lvlComplete_details_02"), 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(tw, true, false).Apply();
            tws.Add(tw);

            tw = new TweenProperties(textDesc, 0.5f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(tw, true, false).Apply();
            tws.Add(tw);

            tw = new TweenProperties(btnConfirm, 0.5f, true, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(tw, true, false).Apply();
            tws.Add(tw);
            
            // A two-second pause, after which the confetti and the fade-in start together.
            await Task.Delay(2000);
            
            SpawnConfetti();

            await new TweenRunner().AddProperties(tws.ToArray()).TweenAsync();
        }

        private void BtnConfirm_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // All three flags are set before the autosave request.
            GameProgressHandler.Instance.SeenAllLevels = true;
            GameProgressHandler.Instance.DidShowCompleteAllLevelsMessage = true;
            GameProgressHandler.Instance.DidShowNotificationMessages = true;
            
            GameProgressHandler.Instance.CloudSaveTrigger.AutoSaveEvent.Call();

            this.RemoveFromParent();
        }

        protected override void OnResize(object sender, EventArgs e)
        {
            base.OnResize(sender, e);
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            // Scene states are reported as ended only when neither follow-up message is pending.
            if (!GameProgressHandler.Instance.ShouldShowLivesMessage && !GameProgressHandler.Instance.ShouldShowActionPointsMessage)
                FlashView.main.CheckSceneStatesEnded();
        }

        /// <summary>
        /// Fades out over 0.3 s, then closes the menu.
        /// </summary>
        private async void StartHideAnimation()
        {
            var tw = new TweenProperties(this, 0.3f, easeFunction: EaseFunctions.EaseOutCubic);
            new TweenTransparency(tw, false).Apply();
            await tw.StartTweenAsync();

            AppHandler.Instance.CloseMenu();
        }
    }
}
