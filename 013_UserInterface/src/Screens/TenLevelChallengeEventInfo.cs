/*
 * Shows the info popup for a ten-level challenge event, with its title localized from the event's
 * title id. On staging, it fades in the background, title, top and bottom clips. The close button
 * and the back key both run the same Close path.
 */
using Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// This class is displaying the 10 Levels Challenge progress
    /// </summary>
    [Aspect(typeof(VolatileAspect))]
	public class TenLevelChallengeEventInfo : UIMenu
    {
        #region FlashAssets

		[FlashAsset("main_bg")]
		public TemplateBg bg;

		[FlashAsset("text_mc/text_title")]
		public Textfield textTitle;

		[FlashAsset(("top"))]
        public MovieClip top;

        [FlashAsset(("bottom"))]
        public MovieClip bottom;

		[FlashAsset(("x_btn"))]
		public UIButton btnClose;

        #endregion
        
        private readonly TenLevelChallengeEvent tenLevelChallengeEvent;
		private object[] fadeObjects;

        public TenLevelChallengeEventInfo(TenLevelChallengeEvent tenLevelChallengeEvent)
        {
            // The event is only read when the popup is staged, to pick the title text.
            this.tenLevelChallengeEvent = tenLevelChallengeEvent;
        }

		protected override void OnAddedToStage(object sender, System.EventArgs e)
		{
			base.OnAddedToStage(sender, e);

            btnClose.TouchTap += BtnClose_TouchTap;

            textTitle.Text = Access.Get<StringMgr>().Localize(tenLevelChallengeEvent.TitleTid);

            PushFadeIn();
		}

		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			Close();
		}

        public override InteractiveObject BackKeyHandler
        {
            // The back key returns a delegate that closes exactly as the button does.
            get { return () => Close(); }
        }

		private void Close()
		{
			// The tap handler is removed before closing, so a further tap cannot start a second
			// close.
			btnClose.TouchTap -= BtnClose_TouchTap;
			this.Close(OnPopView);
		}

		[FastAccess]
		private void PushFadeIn()
		{
			// The array is built in the first sync task and faded to full alpha in the second, so
			// the order matters.
			PushSyncTask(
				() => fadeObjects = new object[] { bg, textTitle, top, bottom })
				.SyncTask(() => fadeObjects.ForEach(obj => ((DisplayObjectContainer) obj).TweenAlpha(1)));
		}
	}
}
