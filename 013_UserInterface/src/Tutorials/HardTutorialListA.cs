/*
 * Registers an iterator of seven tutorial booters with TutorialManager from the static
 * constructor. The booters come out in a fixed order, and only the first one passes a version, A,
 * into NarrativeIntroTutorial.
 */
using System.Collections.Generic;
using Game.Tutorials;

namespace UserInterface.Tutorials
{
    internal static class HardTutorialListA
    {
        private const TutorialABTestVersion kABTestVersion = TutorialABTestVersion.A;

        /// <summary>
        /// A static constructor runs at most once per type, so this list is registered a single
        /// time.
        /// </summary>
        static HardTutorialListA()
        {
            TutorialManager.RegisterHardTutorialList(__GetList);
        }

        private static IEnumerable<Booter> __GetList()
        {
            yield return new Booter(t => new NarrativeIntroTutorial(kABTestVersion));
            yield return new Booter(t => new PhotoWallTutorial());
            yield return new Booter(t => new LifePointTutorial());
            yield return new Booter(t => new NarrativeActionPointTutorial());
            yield return new Booter(t => new PostProgressTutorial());
            yield return new Booter(t => new LightningTutorial());
            yield return new Booter(t => new MagneticFieldTutorial());
        }
    }
}
