/*
 * Registers an iterator of seven tutorial booters with TutorialManager from the static
 * constructor. The booters come out in a fixed order, and only the first one passes a version, B,
 * into NarrativeIntroTutorial.
 */
using System.Collections.Generic;
using Game.Tutorials;

namespace UserInterface.Tutorials
{
    internal static class HardTutorialListB
    {
        private const TutorialABTestVersion kABTestVersion = TutorialABTestVersion.B;

        static HardTutorialListB()
        {
            TutorialManager.RegisterHardTutorialList(__GetList);
        }

        /// <summary>
        /// As an iterator, each enumeration builds fresh Booter instances. Every lambda ignores its
        /// argument t.
        /// </summary>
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
