/*
 * A battle-pass reward button shows the next reward of its tier and passes taps on to a sibling
 * VIP button. Stage entry wires the optional unlock button, and AddTouchTap and RemoveTouchTap
 * switch the same forwarding on and off for the button itself. UpdateRender reads the upcoming
 * free or paid icon info from the battle-pass manager and sets the render's content and the amount
 * label from it.
 */
using System;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Color = Ixtarex.Engine.Color;
using Game.SideProgress.BattlePass;
using Ixtarex.Engine.UI.Layout;

namespace UserInterface.MovieClips
{
    public class BattlePassButton : UIButton
    {
        public UIButton btnUnlock;
        public MovieClip iconTick;
        public MovieClip render;
        public IconEventTier tier = IconEventTier.Free;
        public Textfield textAmount;

        public BattlePassButton()
        {
            base.AddedToStage += BattlePassButton_AddedToStage;
        }

        private void BattlePassButton_AddedToStage(object sender, EventArgs e)
        {
            if (btnUnlock is not null)
            {
                // Removing before adding keeps exactly one subscription when the clip is added to
                // the stage more than once.
                btnUnlock.TouchTap -= BtnUnlock_TouchTap;
                btnUnlock.TouchTap += BtnUnlock_TouchTap;
            }
        }

        public void RemoveTouchTap()
        {
            TouchTap -= BattlePassButton_TouchTap;
        }

        public void AddTouchTap()
        {
            // Each call adds one more handler, so every AddTouchTap is undone only by a matching
            // RemoveTouchTap.
            TouchTap += BattlePassButton_TouchTap;
        }

        /// <summary>
        /// Looks up the component named buttonvip under this button's parent and releases it. The
        /// cast fails if that component is not a ButtonVip.
        /// </summary>
        void BattlePassButton_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ((ButtonVip)GetComponentManager().GetParent()
                    .GetComponentManager().GetComponent("buttonvip")).ReleaseButton();
        }

        private void BtnUnlock_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            ((ButtonVip) GetComponentManager().GetParent().GetComponentManager()
                .GetComponent("buttonvip")).ReleaseButton();
        }

        public void UpdateRender()
        {
            // The tier field selects which upcoming icon is shown; any tier other than Free reads
            // the paid info.
            var info = tier == IconEventTier.Free
                ? BattlePassManager.instance.upcomingFreeIconInfo
                : BattlePassManager.instance.upcomingPaidIconInfo;
            // With no upcoming reward, only the amount label is hidden; the render keeps its last
            // content.
            if(info == null)
            {
                textAmount.Visible = false;
                return;
            }

            // Nothing changes unless the render clip supports layouts.
            if (render is ILayoutable layoutableRender)
            {
                render.ContentPath = info.IconPath;
                layoutableRender.ApplyLayout("Default");
                textAmount.Visible = true;
                switch (info.IconType)
                {
                    case IconType.Money:
                        // N0 groups thousands with no decimals in the current culture, so 12500
                        // shows as 12,500 where commas separate groups.
                        textAmount.Text = info.Amount.ToString("N0");
                        break;
                    case IconType.Collectable:
                        textAmount.Text = info.AmountStr;
                        break;
                    case IconType.LootBox:
                        textAmount.Text = $"x{info.Amount}";
                        break;
                    case IconType.TimerBoost:
                        textAmount.Text = $"x{info.Multi}";
                        break;
                    default:
                        // An icon type not listed here throws, after the label has already been
                        // made visible.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
