using System;

namespace Game.Tutorials
{
    /// <summary>
    /// Highlights a POI of the map, named by its id. The map has no POI highlight, so the step
    /// finishes at once.
    /// </summary>
    public class TutorialHighlightPoiStep : TutorialStep
    {
        public TutorialHighlightPoiStep(string poiId)
        {
        }

        public override void Start(Action finished)
        {
            finished();
        }
    }
}
