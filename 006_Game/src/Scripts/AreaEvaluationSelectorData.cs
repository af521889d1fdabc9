/*
 * Holds the settings an area selector works from, filled in by an area-of-effect component: areas,
 * how many to pick, the discard rule, and the tile-collection and scoring delegates. Outside code
 * can only write these values. It can also build one blocker collider per blocker listed for the
 * current stage.
 */
using System;
using Ixtarex.Engine;
using Newtonsoft.Json;
using System.Collections.Generic;
using Game.Scripts.TapLogic;
using System.Collections;
using Ixtarex.Util;
using Game.Scripts.Extensions;

namespace Game.Scripts
{
    public class AreaEvaluationSelectorData
    {
        public List<GameObject> Areas { private get; set; }

        public int NumberOfAreas { private get; set; }

        public bool DiscardAreasAround { private get; set; }

        public float DiscardAreaDistance { private get; set; }

        public Func<IEnumerable<Tile>> CollectAvailableTilesFunction { private get; set; }

        public Func<TapLogic.Cluster, float> ScoringFunction { private get; set; }

        public List<BoxCollider2D> SkillBlockerAreas { private set; get; }

        private void InitSkillBlockerAreas()
        {
            var blockerAreas = Resources.Load<AreaTemplates>("Scripts/AreaTemplates").BlockersPerStage.StageToBlockers;
            SkillBlockerAreas = new List<BoxCollider2D>();

            var level = GameLevelManager.MainLevel;
            // CurrentStageIndex is used one-based here, so an index of 1 selects Stages[0].
            var stage = level.Stages[level.CurrentStageIndex - 1];
            var areaBlockers = blockerAreas[stage];

            foreach(var areaBlocker in areaBlockers)
            {
                // Each blocker's string form names a new game object, and its BoxCollider2D is
                // added in the same order as the blocker list.
                var gameObeject = GameObject.AddGameObject(areaBlocker.ToString());
                SkillBlockerAreas.Add(gameObeject.GetComponent<BoxCollider2D>());
            }
        }
    }
}
