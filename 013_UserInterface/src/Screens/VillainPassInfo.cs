/*
 * Info screen for the villains battle pass. On staging it resolves the IAP product and, when
 * found, fills in the price and gift amount, sets the info panel frames and fits the star effect
 * to its container. Before the show animation, a takeable battle pass whose claimable offers were
 * not shown yet gets one queued fetch of villain offers. The show animation starts only when that
 * fetch replies, and then the player queue is resumed. During the show and hide animations, an
 * enter-frame handler keeps writing the price into the timer text. On removal it notifies the
 * battle pass component, may flag the celebration screen, removes the offer and starts gameplay.
 */
using System;
using Ixtarex.Engine;
using UserInterface.Components;
using Ixtarex.CaptainPlanet;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.MovieClips;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Screens
{
    public class VillainPassInfo : UIMenu
    {
        public TemplateBg bg;
        public UITimer timer;
        public Textfield textTitle;
        public MovieClip content;
        public MovieClip battlePassImage;
        public MovieClip stars;
        public UIButton btnClose;

        /// <summary>
        /// Frame numbers for the info0 to info3 children, in order. Example: info2 stops on frame
        /// 6.
        /// </summary>
        private static int[] infoUsed = new int[] { 1, 2, 6, 2 };

        public override InteractiveObject BackKeyHandler => btnClose;

        public VillainPassInfo() : base("BattlePassInfoSaleOff", true,GlobalUIManager.GetMenuPath("BattlePass/BattlePassInfoSale"))
        {
        }

        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            var info = GenericUIManager.Instance.MApi.IAP.VillainsBattlePassInfo();
            // The first trail entry's store id is used when the pass info has one, otherwise the
            // default battle pass store id.
            string product_id = info != null && info.trail != null && info.trail.Count > 0 ? info.trail[0].storeId : GenericUIManager.Instance.BattlePassStoreId;
			product_id = GenericUIManager.Instance.MApi.IAP.GetIAPTranslationId(product_id);
            // The null-conditional chain makes a missing table or product yield null, and then the
            // whole price and visuals block is skipped.
            var iapTable = GenericUIManager.Instance.productTable.Get<ContentDescriptor>(0)?.Get<IAPTable>("FullVersionContent");
            var product = iapTable?.Get<IAPProduct>(product_id);
            if (product != null)
            {
                TextfieldUtils.SetTextFormated(timer.time, product.price);

                // The loop count of 4 matches the four entries of infoUsed.
                for (int i = 0; i < 4; i++)
                {
                    content.GetChildByName<MovieClip>($"info{i}").gotoAndStop(infoUsed[i]);
                }

                textTitle.GetTextFormat().HorizontalAlignment = "center";
                textTitle.replaceText(0, 2, textTitle.text);
                
                // The gift label's font size is scaled to 80%.
                battlePassImage.GetChildByName<MovieClip>("MovieClip_Gift_27.png").indirectChild("Text").GetTextFormat().size *= 0.8f;
                // The amount is written as the price times 100, truncated. Example: a priceAmount
                // of "4.99" becomes 499.
                TextfieldUtils.SetTextFormated(battlePassImage.GetChildByName<MovieClip>("MovieClip_Gift_27.png").indirectChild<Textfield>("Text"), $"{(int)(double.Parse(product.priceAmount) * 100)}");

                // The star container's size is read first and used as the target size for the
                // effect.
                float scaleY = stars.height;
                float scaleX = stars.width;
                var mc = stars.GetChildByName<MovieClip>("EffectStars");
                // Frame 1 is shown before measuring, so the scale is computed from that frame's
                // size. Example: a 200 by 100 container and a 50 by 25 effect give scales of 4 and
                // 4.
                mc.gotoAndStop(1);
                mc.scaleY = scaleY / mc.height;
                mc.scaleX = scaleX / mc.width;
                // The effect is left on its "Movable" frame after scaling.
                mc.gotoAndStop(Singleton<GameFlashUtils>.instance.GetClipIndex(mc, "Movable"));
            }

            btnClose.TouchTap += this.BtnClose_TouchTap;

            /* 10x Battle Pass - We want to give a chance to the player to see all the offers and claim the offers in the right order */
            LocalPlayer localPlayer = PlayerManager.instance.GetLocalPlayer();
            Battlepass takeableBattlepass = localPlayer.GetTakeableBattlepass();
            BattlepassCmp takeableBattlepassCmp = takeableBattlepass?.GetCmp<BattlepassCmp>();

            // The flag is set before the request is enqueued, so staging again does not enqueue a
            // second fetch.
            if (takeableBattlepassCmp != null && !takeableBattlepassCmp.ClaimablehOffersShown)
            {
                /* Before showing the Battle Pass Screen we first go in the Loop to take all the validated offers */
                takeableBattlepassCmp.ClaimablehOffersShown = true;

                localPlayer.Enqueue(new LocalPlayer.QueueItem(delegate
                {
                    GenericUIManager.Instance.MApi.IAP.GetVillainsBattlePassOffers(delegate (bool success, string response, MApiCore.BattlePassInfo battlePassInfo)
                    {
                        // The reply's success flag and data are not checked, so the screen shows
                        // whether or not the fetch succeeded.
                        StartShowAnimation();
                        localPlayer.RecoverQueue();
                    });
                }, 0));
            }
            else
            {
                StartShowAnimation();
            }
        }

        private void StartShowAnimation()
        {
            // The price refresh runs on every frame only while the show animation plays, and is
            // removed in its completion callback.
            this.addEventListener(EnterFrameEvent.ENTER_FRAME, this.BuyBattlePassInfo_EnterFrame);
            this.fAnimationSelector(true, false, delegate
            {
                this.removeEventListener(EnterFrameEvent.ENTER_FRAME, this.BuyBattlePassInfo_EnterFrame);
            });
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // The handler detaches first, so repeated taps during the hide animation start only
            // one hide.
            btnClose.TouchTap -= this.BtnClose_TouchTap;

            if (sender is DisplayObject btn)
            {
                // The tapped button's child is moved to frame 2.
                flashExtensions.GotoAndStopOnChild(btn, 2);
            }

            StartHideAnimation();
        }

        private void StartHideAnimation()
        {
            // The enter-frame price refresh is attached again for the length of the hide
            // animation, and KillMySelf runs when that animation finishes.
            GenericUIManager.Instance.CentralEventSystem.Fade(1);

            this.addEventListener(EnterFrameEvent.ENTER_FRAME, this.BuyBattlePassInfo_EnterFrame);
            this.fAnimationSelector(false, false, delegate
            {
                this.removeEventListener(EnterFrameEvent.ENTER_FRAME, this.BuyBattlePassInfo_EnterFrame);

                this.KillMySelf();
            });
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            if (GameObject != null)
            {
                // The battle pass component is looked up on this screen's GameObject, and each
                // step that uses it is skipped when it is absent.
                var com = GameObject.GetComponent<BattlepassCmp>();

                /* On Show Limit Time Offer methods */
                if (com != null)
                {
                    com.OnShowLimitTimeOffer();
                }

                // The celebration screen is flagged only when the component exists and the local
                // player's takeable battle pass is not marked Secret.
                if (com != null && !PlayerManager.instance.GetLocalPlayer().GetTakeableBattlepass().Secret)
                {
                    PlayerManager.instance.GetLocalPlayer().ShowBattlePassCelebrationScreen = true;
                }

                com?.RemoveOffer();
                // Gameplay is started whenever the GameObject exists, even without a battle pass
                // component.
                PlayerManager.instance.GetLocalPlayer().StartInGameplay();
            }

            base.OnRemovedFromStage(sender, e);
        }

        private void BuyBattlePassInfo_EnterFrame(object sender, EventArgs e)
        {
            // Unlike staging, this always uses the default battle pass store id and never a trail
            // entry.
            var product_id = GenericUIManager.Instance.MApi.IAP.GetIAPTranslationId(GenericUIManager.Instance.BattlePassStoreId);
            var iapTable = GenericUIManager.Instance.productTable.Get<ContentDescriptor>(0)?.Get<IAPTable>("FullVersionContent");
            var product = iapTable?.Get<IAPProduct>(product_id);
            if (product != null)
            {
                double price = double.Parse(product.priceAmount);
                TextfieldUtils.SetTextFormated(timer.time, price);
            }
        }
    }
}
