/*
 * Declares display types for game screens such as level results, leaderboards, lottery wheels,
 * narrative choices and out-of-moves prompts, each built on MovieClip, UITextField, UIButton,
 * Control or Slider. Their public fields hold references to child clips, text fields and buttons.
 * None of these types calls another, and the only state shared across instances is the static
 * IconFadeTime. Methods declared here take no data beyond their parameters and return nothing.
 */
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
    /// <summary>
    /// Holds four text fields and two child clips, and adds no behavior of its own to MovieClip.
    /// </summary>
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
        /// Static, so one value is shared by every LevelCompletedReward; by C# rules it is 0 until
        /// something assigns it.
        /// </summary>
        internal static float IconFadeTime;
        public Textfield text;
        public MovieClip icon;
        public MovieClip render;
        private QuantifiedReward reward;

        /// <summary>
        /// A getter-only auto-property with its own backing store, separate from the private reward
        /// field, so reading Reward does not return that field.
        /// </summary>
        public QuantifiedReward Reward { get; }
    }

    public class LevelFailedMinus : UITextField { }

    public class LevelFailedMinusRed : UITextField { }

    public class LevelFailedBrokenHeartAnimation : MovieClip
    {
        public UITextField textMinus;
    }

    /// <summary>
    /// Inherits textMinus and adds no members, so it differs from the base only as a distinct type.
    /// </summary>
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
        /// <summary>
        /// A public field, not a property, so callers can assign it directly without any check.
        /// </summary>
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

    /// <summary>
    /// Derives from UITextField even though it exposes a completion status and an animation.
    /// </summary>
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

    

    public class OutOfLivesHeartRefill : Control
    {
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
