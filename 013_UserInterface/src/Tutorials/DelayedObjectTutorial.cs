/*
 * Delays the base ObjectTutorial's unlocking: instead of showing the tooltip directly, it starts a
 * one-shot timer with delay, and the timer's callback calls UnlockBoardAndTiles.
 */
using Game.Scripts;
using UserInterface.Screens;
using Timer = Ixtarex.Engine.Util.Timer;

namespace UserInterface.Tutorials
{
    public class DelayedObjectTutorial : ObjectTutorial
    {
        readonly float delay;
        protected override void ShowTooltipAndHighlightTiles()
        {
            Timer.ExecuteOnce(delay, OnDelayElapsed, null); 
        }

        private void OnDelayElapsed(object state)
        {
            UnlockBoardAndTiles();
        }
    }
}
