/*
 * A component that holds a tile and a list of components. It has activation hooks, a switch for
 * listening to finished stage transitions, and steps that update whether each listed component is
 * enabled.
 */
using System.Collections.Generic;
using Game.Scripts.Stages;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.ColorMixerLevelMechanic.Handlers
{
    [Component("Scripts/StageComponentActivator")]
    public class StageComponentActivator : Component, IFastAccess
    {
        public Tile Tile { set { } }
        public List<Component> Components { set { } }

        public override void OnStart() { }

        public override void OnActivate() { }

        public override void OnDeactivate() { }

        /// <summary>
        /// The flag chooses between starting and stopping listening.
        /// </summary>
        private void ListenStageTransitionFinished(bool listen) { }

        private void OnStageTransitionFinished(Stage stage) { }

        private void UpdateAllComponentsEnabled() { }

        private void UpdateComponentEnabled(Component component) { }

        private void Validate() { }
    }
}
