/*
 * Single garland segment placed on a tile that tap clusters can hit. It carries an animator, an
 * OFF/ON/DESTROYED state, catenary objects and a pivot object. It publishes events when its turn
 * or destroy animation finishes, which GarlandMaster declares handlers for.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Game.Scripts.BoardElements;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Time = Ixtarex.Engine.Time;

namespace Game.Scripts.Garland
{
    [Component("Scripts/GarlandPart", false)]
    public class GarlandPart : Component, IHittable
    {
        public event Action OnTurnAnimationFinished;
        public event Action OnDestroyAnimationFinished;

        /// <summary>
        /// Get-only auto-property, so it can be assigned only from a constructor or an initializer.
        /// </summary>
        public Tile Tile { get; }

        public EmbeddedAnimatorComponent Animator { get; set; }

        public GarlandState State { get; set; }

        public List<GameObject> Catenaries { get; set; }

        public GameObject PivotObject { get; set; }

        public string DestroyVFXTemplateName { get; set; }

        public override void OnStart()
        { }

        public void Hit(ClusterProviderType clusterProviderType)
        { }

        /// <summary>
        /// Internal, so other types in this assembly can trigger the destroy animation but outside
        /// assemblies cannot.
        /// </summary>
        internal void PlayDestroyAnimation()
        { }

        private void DestroyEventHandler(object sender, AnimatorEventArgs e)
        { }

        private void SwitchEventHandler(object sender, AnimatorEventArgs e)
        { }

        public override void OnEditorUpdate()
        { }

        private void UpdateCatenaries()
        { }

        /// <summary>
        /// Nested enum, so code outside this class names it as GarlandPart.GarlandState.
        /// </summary>
        public enum GarlandState
        {
            OFF,
            ON,
            DESTROYED
        }
    }
}
