/*
 * Holds the display data for the battle pass screen: title, score indicator tag, multiplier flag,
 * featured reward, main background path and info-screen flag, each with a private setter.
 */
using Game;
using Game.Rewards;
using Game.SocialEvents;
using UserInterface.Components;
using Game.SocialEvents.TemplateReaders;

namespace UserInterface.Screens
{
    public class BattlePassContent
    {
        public string Title { get; private set; }
        public string ScoreIndicatorTag { get; private set; }
        public bool HasScoreMultiplier { get; private set; }
        public Game.Rewards.IReward FeaturedCharacter { get; private set; }
        public IrisAssetPath MainScreenBackground { get; private set; }
        public bool HasInfoScreen { get; private set; }
    }
}
