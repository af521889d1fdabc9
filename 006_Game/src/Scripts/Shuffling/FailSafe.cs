using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Scripts.Shuffling.ShuffleMethods;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game.Scripts.Shuffling
{
    /// <summary>
    /// Makes sure that the player will not get stuck in a situation where he/she can no longer create clusters.
    /// </summary>
    public class FailSafe : MoveHelperBase
    {
        private FreeBlastTapLogic tapLogic;
        private Level level;
        private GraphBasedShuffleMethod shuffleMethod;
        private IShuffleAnimator shuffleAnimator;
        private bool shouldHelp;
        private bool blastStopped;

        /// <summary>
        /// The name of the check running: "Help" or "Interrupted"; the coroutines run by name.
        /// </summary>
        private string state;
        private readonly Dictionary<string, Coroutine> coroutines = new Dictionary<string, Coroutine>();

        public bool IsRunning { get; private set; }

        protected override void OnStartMoveHelper()
        {
            tapLogic      = GameObject.GetComponent<FreeBlastTapLogic>();
            level         = GameObject.GetComponent<Level>();
            shuffleMethod = GameObject.GetComponent<GraphBasedShuffleMethod>();
            shuffleAnimator = GameObject.GetComponent<IShuffleAnimator>();

            World world = GameApplication.Instance.World;
            // The init entry starts the regular check with interrupted set to false.
            world.CreateInitFile("[Level]CheckMoves", () => Help(false));
        }

        protected override void Help()
        {
            Help(true);
        }

        /// <summary>
        /// Helps when the last check found too few tiles to make a cluster.
        /// </summary>
        protected override bool CheckMoveHelperConditions()
        {
            return shouldHelp;
        }

        private void Help(bool interrupted)
        {
            // Only a running regular check is stopped before a new coroutine is started under the
            // state name; blasting it stopped for a shuffle resumes.
            if (state == "Help")
            {
                StopCoroutine(state);
                if (blastStopped)
                {
                    blastStopped = false;
                    tapLogic.ResumeBlast();
                }
            }

            state = interrupted ? "Interrupted" : "Help";
            // The interrupted path waits 20 seconds and then restarts the regular check through
            // Help(false).
            StartCoroutine(state, interrupted ? HelpInterruptedCoroutine() : HelpCoroutine());
        }
        
        /// <summary>
        /// Check periodically if move exists and if does nothing, fire help.
        /// </summary>
        /// <param name="interrupted">True, if help is interrupted, otherwise false.</param>
        /// <returns>Enumeratior of type WaitForSeconds, normal WaitFor(Wait.Seconds(20f)), otherwise WaitFor(Wait.Seconds(0.5f))</returns>
        private IEnumerator HelpCoroutine(bool interrupted = false)
        {
            IsRunning = true;
            
            Staged<Tile> staged = new Staged<Tile>(level);

            while (true)
            {
                // not counting tiles that are being used to create a special tile, 
                // always staying above 4 to prevent bugs.
                var existingTiles = staged.Visible.Except(tapLogic.CurrentStreak);
            
                // skip the rest if there are less than 4 tiles (a square for squad cluster).
                if (existingTiles.Count() < 4)
                {
                    // Too few tiles for a square cluster, so the loop waits and checks again
                    // without any shuffle.
                    yield return Wait.Seconds(0.5f);
                    continue;
                }
            
                // try to find clusters
                Dictionary<ClusteringMethod, int> biggestClusters = 
                    shuffleMethod.BiggestClusterFinder.Lookup(existingTiles);

                // get the square cluster
                if (biggestClusters.TryGetValue(GraphBasedClusteringMethod.Squad, out int count))
                {
                    // Updated only when a Squad entry is found. Otherwise the previous value
                    // stands, including one set by the cheat.
                    shouldHelp = count < 4;
                }

                if (interrupted)
                {
                    yield return Wait.Seconds(20f);
                }
            
                if (shouldHelp)
                {
                    // Blasting stays stopped through both the shuffle and its animation, and
                    // resumes after the animation finishes or when Help stops the check.
                    tapLogic.StopBlast();
                    blastStopped = true;
                    
                    IShuffleMethod.Result shuffleResult = shuffleMethod.Shuffle(staged.Visible);
                
                    yield return shuffleAnimator.Animate(shuffleResult.Changes);
                
                    tapLogic.ResumeBlast();
                    blastStopped = false;
                }

                // Set true only when the coroutine starts, so after the first pass it stays false
                // while the loop continues.
                IsRunning = false;
                // Between checks the loop always waits 20 seconds.
                yield return Wait.Seconds(20f);
            }
        }

        /// <summary>
        /// This is used if FailSafe's move is finished and need to wait 20 seconds to continue playing.
        /// Used after shuffle animation.
        /// </summary>
        /// <returns> Enumeratior of type WaitForSeconds </returns>
        private IEnumerator HelpInterruptedCoroutine()
        {
            yield return Wait.Seconds(20f);
            Help(false);
        }

        [Debug("Level")]
        public static void TestTriggerFailSafeCheat()
        {
            GameObject gameObject = GameApplication.Instance.World.Root.Find("LevelLogic", true);
            var failsafe = gameObject.GetComponent<FailSafe>();
            failsafe.shouldHelp = true;
            // Removing before adding keeps a single handler attached, however often the cheat
            // runs.
            gameObject.UpdateLateListeners -= failsafe.UpdateLateMoveHelper;
            gameObject.UpdateLateListeners += failsafe.UpdateLateMoveHelper;
        }

        private void StartCoroutine(string name, IEnumerator routine)
        {
            StopCoroutine(name);
            GameObject.AddComponent(coroutines[name] = new Coroutine(routine));
        }

        private void StopCoroutine(string name)
        {
            if (coroutines.Remove(name, out var coroutine))
                coroutine.Cancel();
        }
    }
}
