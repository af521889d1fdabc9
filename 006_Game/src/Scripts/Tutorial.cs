using System;
using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// The tutorial running on the board: the tiles it points at (its cluster elements), and the
    /// signals the board sends it.
    /// </summary>
    [Component("Scripts/Tutorial")]
    public class Tutorial : Component
    {
        public static Tutorial Instance => Find.First<Tutorial>();

        public readonly List<Tile> clusterElements = new List<Tile>();

        /// <summary>
        /// Raised with each signal the board sends.
        /// </summary>
        public static event Action<TutorialGlobals.Signals> SignalTriggered;

        /// <summary>
        /// True when a tutorial is running and the cluster holds one of the tiles it points at.
        /// </summary>
        public static bool ExpectsCollectingTimedPowerup(Cluster cluster)
        {
            var tutorial = Instance;
            return tutorial != null && cluster.TilesInCluster.Any(tutorial.clusterElements.Contains);
        }

        public static void TriggerSignal(TutorialGlobals.Signals signal)
        {
            SignalTriggered?.Invoke(signal);
        }
    }
}
