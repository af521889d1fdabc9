/*
 * Counts tiles entering this object's 2D trigger whose tag matches TargetTag, mapped through the
 * level's Tags, or any tile when TargetTag is "ANY". Each tile adds one to Progress at most once.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Game.Components;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.Conditions.StageConditions
{
    [Component("Scripts/Conditions/StagedLevel/TriggerAreaStageCondition", false)]
    public class TriggerAreaStageCondition : StageCondition
    {
        private const string kAnyTarget = "ANY";
        private readonly List<Tile> collectedTiles = new List<Tile>();

        [Category(kConfigCategory)]
        [Choice("Tags")]
        public string TargetTag { get; set; }
        
        private Dictionary<string, string> Tags
        {
            get { return Find.First<GameLogic>().CampaignLevelSettings.Tags; }
        }
        
        /// <summary>
        /// Empty overrides, so the base OnCreate and OnDestroy do not run.
        /// </summary>
        protected override void OnCreate() { }

        protected override void OnDestroy() { }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            if( !GameObject.Active ) return;

            // Applied to every entering object, before and regardless of the tag check.
            collider.GameObject.Touchable = false;

            var tile = collider.GetComponent<Tile>();

            string mappedTag;
            // A null TargetTag or a key missing from Tags matches nothing; "ANY" skips the lookup.
            if (TargetTag == kAnyTarget || (TargetTag != null && Tags.TryGetValue(TargetTag, out mappedTag) && mappedTag == tile.Tag))
            {
                // collectedTiles stops a tile that leaves and re-enters from counting again.
                if( !collectedTiles.Contains( tile ) )
                {
                    collectedTiles.Add( tile );

                    Progress++;   
                }
            }
        }

        public override void OnStart()
        {
            base.OnStart();
        }
    }
}
