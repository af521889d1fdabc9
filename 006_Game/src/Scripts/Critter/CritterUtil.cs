/*
 * Static helpers for critters: counting active, non-scripted critters in the scene and picking
 * random movement counts and delays.
 */
using System;
using System.Linq;
using Game.Scripts.Stages;
using Ixtarex.Engine;

namespace Game.Scripts.Critter
{
    public class CritterUtil : Component
    {
        public static float closeRadius;
        private const string footPrintTag = "Jelly";
        private Level level;

        private StagedLevel stagedLevel;

        public override void OnStart()
        {
            base.OnStart();
            
            level = Level;
            
            // The field is null on the first OnStart, so the StagedLevel on the level's GameObject
            // is stored.
            stagedLevel = stagedLevel == null ? level.GameObject.GetComponent<StagedLevel>() : null;
        }

        public static int GetStageCrittersNumber()
        {
            var critters = FindObjectsOfType(typeof(Critter)) as Critter[];
            // Scripted critters and critters on inactive objects are left out.
            return critters.Count(c => c.baseGameObject.Active && !c.scriptedCritter);
        }

        public static int GetRandomMovementsPerTurnNumber()
        {
            // Seeded with the current millisecond (0 to 999), so calls within the same millisecond
            // draw the same value. The delay helper below seeds the same way.
            var rnd = new System.Random(System.DateTime.Now.Millisecond);
            var chance = rnd.NextDouble();

            // The chances are 10% for a single movement, 15% (from 0.1 up to 0.25) for one more
            // than TURN_MOVEMENTS, and 75% for TURN_MOVEMENTS.
            if (chance < 0.1)
            {
                return 1;
            }

            if (chance < 0.25)
            {
                return Critter.TURN_MOVEMENTS + 1;
            }

            return Critter.TURN_MOVEMENTS;
        }

        public static int GetRandomMovesTurnsDelay()
        {
            var rnd = new System.Random(System.DateTime.Now.Millisecond);
            // Next(0, 2) excludes its upper bound, so it yields 0 or 1 and the delay is 0 or 1000 ms.
            return rnd.Next(0, 2) * 1000;
        }
    }
}
