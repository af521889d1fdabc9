using System;

namespace Game.Tutorials
{
    /// <summary>
    /// Waits for a tap on a POI of the map, named by its id. Nothing in the game reports which POI
    /// was tapped, so the step does not finish by itself; the tutorial ends when it is cancelled.
    /// </summary>
    public class TutorialClickPoiStep : TutorialStep
    {
        public TutorialClickPoiStep(string poiId)
        {
        }

        public override void Start(Action finished)
        {
        }
    }
}
