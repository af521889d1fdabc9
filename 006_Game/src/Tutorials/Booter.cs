using System;
using Game.Scripts;
using Game.Tutorials;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;

namespace Game.Tutorials
{
    /// <summary>
    /// Pairs a tutorial ID with its start condition and a factory that builds the tutorial.
    /// </summary>
    public class Booter
    {
        public Booter()
        {
        }

        /// <summary>
        /// The form the tutorial lists use: only the factory is given.
        /// </summary>
        public Booter(Func<Booter, ITutorial> constructor)
        {
            Constructor = constructor;
        }

        public string TutorialID { get; set; }
        public ITutorialCondition Condition { get; set; }
        /// <summary>
        /// Set to null once the tutorial finishes; a null factory marks the booter as done.
        /// </summary>
        public Func<Booter, ITutorial> Constructor { get; set; }
    }
}
