/*
 * Coordinates the level's CritterSpawner components. In an ordinary level it starts them at once;
 * in a staged level it re-collects and starts them after each finished stage transition. After
 * each move that GameLogic ends, it compares live critter counts with limits and has spawners call
 * KillSingleCritter, either all together or one at a time with random delays.
 * maxCrittersOnCurrentSpawners, taken from the spawners found at start, caps the check.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Game.Components;
using Game.Scripts.Events;
using Game.Scripts.Stages;
using Ixtarex.Engine;

namespace Game.Scripts.Critter
{
    public class CritterSpawnerMaster : Component
    {
        private List<CritterSpawner> critterSpawners;
        private GameLogic gamelogic;
        private EventManager eventManager;
        private StagedLevel stagedLevel;
        private InputHandler inputHandler;
        private int maxCrittersOnCurrentSpawners;

        public override void OnStart()
        {
            base.OnStart();

            gamelogic = Find.First<GameLogic>();
            eventManager = gamelogic.EventManager;
            inputHandler = baseGameObject.ParentGameObject.GetComponent<InputHandler>();

            critterSpawners = Level.GameObject.GetComponentsInChildren<CritterSpawner>().ToList();

            if (gamelogic.HasStagedLevel)
            {
                stagedLevel = Level.GetComponent<StagedLevel>();
                // Spawning waits for the stage transition here, so no spawner starts in OnStart
                // for a staged level.
                stagedLevel.OnStageFinished += OnStageTransitionFinished;
            }
            else
            {
                foreach (var critterSpawner in critterSpawners)
                {
                    critterSpawner.StartSpawning();
                }
            }

            gamelogic.OnMoveEnded += OnMoveEnded;
            // Largest MaxCritters among the spawners found at start. With no spawners, Max on the
            // empty int sequence throws InvalidOperationException.
            maxCrittersOnCurrentSpawners = critterSpawners.Max(c => c.MaxCritters);
            Vess.NullTrace($"maxCrittersOnCurrentSpawners: {maxCrittersOnCurrentSpawners}");
        }

        public override void OnStop()
        {
            base.OnStop();

            if (stagedLevel != null)
            {
                stagedLevel.OnStageFinished -= OnStageTransitionFinished;
            }

            gamelogic.OnMoveEnded -= OnMoveEnded;
        }

        private void OnStageTransitionFinished(Stage obj)
        {
            // Re-collected so the list holds the spawners present after the transition; the cap
            // from OnStart is kept.
            critterSpawners = Level.GameObject.GetComponentsInChildren<CritterSpawner>().ToList();
            
            foreach (var critterSpawner in critterSpawners)
            {
                critterSpawner.StartSpawning();
            }
        }

        /// <summary>
        /// Being async void, the method returns to its caller at the first await, so another move
        /// end can start a new pass while this one is still waiting.
        /// </summary>
        private async void OnMoveEnded()
        {
            // Counts active, non-scripted critters in the whole scene, unlike the per-spawner
            // totals below.
            var currentCritters = CritterUtil.GetStageCrittersNumber();
            if (currentCritters >= maxCrittersOnCurrentSpawners)
            {
                return;
            }

            var crittersOnStage = critterSpawners.Sum(c => c.CrittersOnStage);

            var maxAllowedCritters = 18;
            if (crittersOnStage >= maxAllowedCritters)
            {
                return;
            }

            // Same sum as crittersOnStage, so only totals of 16 or 17 reach this branch. With 17,
            // each spawner holding critters calls KillSingleCritter, fewest first, with no delay.
            if (critterSpawners.Sum(c => c.CrittersOnStage) >= 16)
            {
                critterSpawners.Where(c => c.CrittersOnStage > 0).OrderBy(c => c.CrittersOnStage).ToList().ForEach(c => c.KillSingleCritter());
            }
            else
            {
                foreach (var critterSpawner in critterSpawners)
                {
                    if (critterSpawner.baseGameObject.Active == false)
                    {
                        continue;
                    }
                    // Delays run one after another, so with n active spawners the pass can take up
                    // to n seconds.
                    await Task.Delay(CritterUtil.GetRandomMovesTurnsDelay());
                    
                    critterSpawner.KillSingleCritter();   
                }
            }
        }

    }
}
