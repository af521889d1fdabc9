using UserInterface.Tutorials;

namespace Game.Tutorials
{
    /// <summary>
    /// When the intro of the challenge's level (named by its id) has loaded.
    /// </summary>
    public class ChallengeTutorialCondition : TutorialLevelCondition
    {
        readonly string levelId;

        /// <summary>
        /// Nothing reads the level index it is given (-1 in the booter).
        /// </summary>
        public ChallengeTutorialCondition(string levelId, int levelIndex)
        {
            this.levelId = levelId;
        }

        protected override void OnLevelIntroLoaded(string loadedLevelId)
        {
            if (loadedLevelId == levelId)
            {
                InvokeCallback();
            }
        }
    }
}
