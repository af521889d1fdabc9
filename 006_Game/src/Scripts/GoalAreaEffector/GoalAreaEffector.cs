/*
 * Component that reacts to a tile entering its target trigger by creating a visual effect. It
 * keeps a dotted line reference and rotates objects to match it.
 */
using System.ComponentModel;
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.GoalAreaEffector
{
    public class GoalAreaEffector : Ixtarex.Engine.Component
    {
        private Game.Components.DottedLine dottedLine;

        /// <summary>
        /// Browsable(false) hides this from property grids, but it can still be set from code.
        /// </summary>
        [Browsable(false)]
        public string VfxTemplateName { get; set; }

        public override void OnStart()
        { }

        protected override void OnDestroy()
        { }

        private void OnTriggerEnterTargetTile(Tile tile)
        { }

        private void CreateVfx()
        { }

        private void RotateAsDottedLine(GameObject gameObject)
        { }
    }
}
