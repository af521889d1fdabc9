using System;

namespace Game.Tutorials
{
    /// <summary>
    /// One step of a Tutorial: started by it, it calls back when it has finished.
    /// </summary>
    public abstract class TutorialStep
    {
        public abstract void Start(Action finished);
    }
}
