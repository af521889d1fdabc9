using System;
using System.Collections.Generic;
using Game.Boosters;
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Game.Characters;
using Game.Components;
using Game.Components.Notifications;
using Game.Rewards;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Screens;
using Ixtarex.Engine;

namespace UserInterface.MovieClips
{
    public class LeaderboardChestContentTooltipBubble : ChestContentTooltipBubble
    {
        /// <summary>
        /// Passes the rewards and position straight to the base bubble; leaving X and Y out places
        /// it at 0, 0.
        /// </summary>
        public LeaderboardChestContentTooltipBubble(List<QuantifiedReward> quantifiedRewards, float X = 0f, float Y = 0f) : base(quantifiedRewards, X, Y)
        {
        }
    }

    public class LeaderboardInfoPanel : MovieClip
    {
        public Textfield textOne;
        public Textfield textTwo;
        public Textfield textThree;
        public Textfield textFirstTry;
        public MovieClip iconDouble;
        public MovieClip render;
    }

    public class TextLevelCompletedReward : UITextField {}

    public class LevelCompletedReward : MovieClip
    {
        /// <summary>
        /// Static, so one fade time is shared by every reward icon on screen.
        /// </summary>
        internal static float IconFadeTime;
        public Textfield text;
        public MovieClip icon;
        public MovieClip render;
        private QuantifiedReward reward;

        public QuantifiedReward Reward { get; }
    }

    public class LevelFailedMinus : UITextField { }

    public class LevelFailedMinusRed : UITextField { }

    public class LevelFailedBrokenHeartAnimation : MovieClip
    {
        public UITextField textMinus;
    }

    public class LevelFailedBrokenEventHeartAnimation : LevelFailedBrokenHeartAnimation { }

    public class LevelFailedBrokenHeartLevelChallengeAnimation : LevelFailedBrokenHeartAnimation { }


    public class LevelDisplay : Control
    {
        public Textfield textLevelNumber;
        public Textfield textHard;
        public IconSkill iconSkill;
    }

    public class ButtonLevelIntroAd : UIButton
    {
        public MovieClip iconVideo;
        public MovieClip iconTick;
        public MovieClip icon;
        public BoosterType BoosterType;

        public void Refresh()
        {
        }
    }

    public class ButtonLimitedCharacter : UIButton
    {
        public MovieClip fx;
        public UIButton btnUnlock;
        public MovieClip render;
        private GameObject characterObject;

        public void SetCharacter(CharacterData characterData)
        {
        }
    }

    public class LevelSelectorButton : UIButton { }

    public class TextLevelSelector : UITextField { }

    public class LotteryWheelReward : MovieClip
    {
        public IconCurrencies icon;
        public Textfield tf;
    }
    public class LotteryWheelLamp : MovieClip { }

    public class ButtonLotteryWatchVideo : UIButton { }

    public class TextButtonStart : UITextField
    {
        
    }

    public class IconMilestoneEventTier : UITextField
    {
        public void SetStatus(bool Completed)
        {
        }

        public void PlayCompleteAnimation()
        {
        }
    }

    public class ButtonPriceNarrativeChoice : UITextField {}

    public class ButtonTextNarrativeChoice : UITextField {}

    public class ButtonTextNarrativeSkip : UITextField {}

    public class NarrativePhotoDragSlider : Slider { }

    public class NarrativeTTC : UITextField {}

    public class NotificationOptionsLine : UITextField
    {
        public Checkbox checkbox;
        public NotificationGroup group;

        public Action<object, EventArgs> CheckedChanged { get; internal set; }

        /// <summary>
        /// Each line is bound to a single notification group for its whole lifetime.
        /// </summary>
        public NotificationOptionsLine(NotificationGroup group) : base()
        {
            this.group = group;
            // The checkbox is read straight after base() returns, so it must already exist by
            // then; otherwise this line throws. Its initial state comes from the stored setting
            // for this group.
            checkbox.Checked = Find.First<NotificationController>().CacheData.NotificationPreferences[group];

            // Handlers are attached only after the initial IsChecked is set, so loading the saved
            // value never reaches CheckboxNotifications_CheckedChanged.
            checkbox.TouchTap += CheckBox_TouchTap;
            checkbox.CheckedChanged += CheckboxNotifications_CheckedChanged;
        }

        /// <summary>
        /// A tap flips the box and reports the new state. A box that was checked passes false to
        /// OnValueChanged.
        /// </summary>
        private void CheckBox_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            checkbox.Checked = !checkbox.Checked;
            // The group passed here is the one given to the constructor, so each line only ever
            // reports its own notification group.
            OnValueChanged(group, checkbox.Checked);
        }

        private void CheckboxNotifications_CheckedChanged(object sender, EventArgs e)
        {
        }

        public void OnValueChanged(NotificationGroup group, bool value)
        {
        }
    }

    

    public class OutOfLivesHeartRefill : Control
    {
    }

    public class OutOfLivesExtraLivesPanel : Control
    {
        public Textfield textNewLifeAmount;
        public Textfield textTitle;
        public BattlePassButton btnBattlePass;
    }

    public class OutOfMovesRequirements : UITextField
    {
        public void SetRequirements()
        {
        }
    }

    public class OutOfMovesContinueBadge : UITextField { }

    public class ButtonPhotoShare : UIButton {
        public MovieClip icon;
    }
}
