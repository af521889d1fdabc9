/*
 * One booster slot in a bar. Init stores the booster type, lock state and unlock level, then
 * Refresh redraws the slot. The redraw reads the booster's data, inventory count and infinite-play
 * flag, then sets tints, tooltip keys and the amount label. For a locked slot it also dims the art
 * and uses the mega-free-spin unlock counts to decide whether the add button stays usable.
 * NumBoosters as the type marks an empty slot.
 */
using Game.Boosters;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Buttons;
using UserInterface.Components;
using Color = Ixtarex.Engine.Color;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;

namespace UserInterface.MovieClips
{
    public class BoosterSlot : UIButton
    {
        public MovieClip bg;
        public MovieClip icon;
        public BoosterSlotAmount boosterSlotAmount;
        public MovieClip iconTick;
        public ButtonAdd btnAdd;
        public MovieClip particleWhich;
        public MovieClip advertisingIcon;

        /// <summary>
        /// NumBoosters is the default and means no booster: the redraw hides the icon, background
        /// and amount widget and sets the disabled tooltip.
        /// </summary>
        public BoosterType BoosterType { get; set; } = BoosterType.NumBoosters;
        private int amount = 0;
        public int Amount
        {
            get { return amount; }
            private set { amount = value; }
        }

        public bool IsLocked { get; private set; } = false;
        public const float kBoosterScale = 2.2f;
        private static readonly Ixtarex.Engine.Color kLockedColor = Color.Gray;
        /// <summary>
        /// Null means no unlock level is shown on a locked slot, so the amount label keeps the
        /// inventory count.
        /// </summary>
        private int? unlockLevel = null;
        public bool IsInfinite = false;


        #region -----------------------------------PUBLIC METHODS---------------------------------


        public BoosterSlot() : base()
        {
        }

        public void Init(BoosterType type, bool isLocked = false, int? unlockLevel = null)
        {
            BoosterType = type;
            IsLocked = isLocked;
            this.unlockLevel = unlockLevel;

            // Cached here at init; the redraw queries the flag again rather than reading this
            // field.
            IsInfinite = BoostersManager.IsInfinitePlay(BoosterType);

            Refresh();
        }

        public void Refresh()
        {
            UpdateBgAndIcons();
        }

        public void Toggle()
        {
            ((IThemable)this).ContentPath = "Bar/Bg";
            ((IThemable)this).ApplyLayout();
        }

        public override void Show()
        {
            // Script components receive the Show event first, then the show animation plays
            // forward from frame 0.
            this.EnumerateComponentsScript(c => c.OnEvent(UIElement.Event.Show.ToScriptEvent()));
            this.ApplyAnimationFromComponent($"anim_{UIElement.Event.Show}", 0, playForward: true);
        }

        private void UpdateBgAndIcons()
        {
            // The tick, the icon and background alpha, and the icon tint are reset on every
            // refresh, so a previous empty or locked look does not carry over.
            iconTick.Visible = false;
            icon.Alpha = 1f;
            bg.Alpha = 1f;
            ((ITintable)icon).Tint = "FFFFFF";

            if (BoosterType == BoosterType.NumBoosters)
            {
                icon.Alpha = 0f;
                bg.Alpha = 0f;
                boosterSlotAmount.Visible = false;

                this.SetCustomData($"TooltipStrKey=UI_TOOLTIP_DISABLED_BUTTON");
            }
            else
            {
                var data = BoostersSerializedData.GetBoosterData(BoosterType);
                if (data != null)
                {
                    ((ITintable)bg).Tint = $"{data.BoosterColor}";
                    this.SetCustomData($"TooltipStrKey=Boosters.Data.{data.Id}.TooltipKey");
                }

                // The count feeds the label and decides whether the add button is attached; a
                // count of zero attaches it.
                amount = BoostersManager.CountBoosterInInventory(BoosterType);
                var showAmount = amount > 0;

                var isInfinite = BoostersManager.IsInfinitePlay(BoosterType);
                boosterSlotAmount.iconInfinity.Visible = isInfinite;
                boosterSlotAmount.Visible = !isInfinite;

                // Set even for infinite boosters, whose amount widget stays hidden unless the slot
                // is locked.
                boosterSlotAmount.Label = AbbreviationUtility.Abbreviate(Amount);

                if (!showAmount)
                    AddButtonAdd();

                // This branch runs after the count label is set. When a level is known it
                // overrides the label with the unlock text, and it forces the amount widget
                // visible even for infinite boosters.
                if (IsLocked)
                {
                    if (unlockLevel.HasValue)
                        boosterSlotAmount.Label = LocalizationManager.GetInstance().FormatString("UI_BOOSTERS_UNLOCK_LEVEL_x", unlockLevel);

                    boosterSlotAmount.Visible = true;
                    icon.Alpha = 0.5f;
                    bg.Alpha = 0.5f;
                    ((ITintable)icon).Tint = "669999";
                    ((ITintable)bg).Tint = "669999";

                    var level = DataManager.GetMegaFreeSpinBoosterUnlockLevel(BoosterType);
                    var mfsLimit = MegaFreeSpinUnlockManager.CountBoostersLimit(level);

                    // The add button stays active while fewer boosters are unlocked than the limit
                    // for this booster's level. For example, with a limit of 3, two unlocked keeps
                    // it shown and three unlocked hides it.
                    if (MegaFreeSpinUnlockManager.UnlockedBoostersCount < mfsLimit)  // active state
                    {
                        btnAdd.Visible = true;
                        btnAdd.Alpha = 1f;
                        btnAdd.navigation.defaultNavigable = true;
                        btnAdd.Repeat = true;
                    }
                    else  // locked state
                    {
                        btnAdd.Visible = false;
                        btnAdd.navigation.defaultNavigable = false;
                        btnAdd.Repeat = false;
                    }
                }
                else if(boosterSlotAmount.Visible && data != null)
                {
                    ((ITintable)boosterSlotAmount.BgRenderer).Tint = $"{data.AmountBGColor}";
                    // Only unlocked slots with booster data and a visible amount widget get the
                    // amount colour and the equip tooltip. Infinite boosters skip this because
                    // their widget is hidden.
                    boosterSlotAmount.SetCustomData($"TooltipStrKey=UI_TOOLTIP_EQUIP_BOOSTER");
                }
            }
        }

        protected void BoosterSlot_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Plays the global button sound at the UI sound location; the tap does nothing else
            // here.
            UIManager.instance.Play(SoundType.Global.Button, (int)SoundLocation.SOUND_LOCATION_UI);
        }


        #endregion // PUBLIC METHODS
    }
}
