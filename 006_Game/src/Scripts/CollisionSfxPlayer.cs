/*
 * Plays a sound action each time the given collider reports a collision enter. The handler is
 * added on activate and removed on deactivate.
 */
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts
{
    public class CollisionSfxPlayer : Component, IFastAccess
    {
        /// <summary>
        /// Must be set before activation, since subscribing and unsubscribing both go through it.
        /// </summary>
        public Collider2D Collider2D { private get; set; }

        public string SfxActionLabel { set; private get; }

        public override void OnActivate() { ListenCollisionEnter2D(true); }

        public override void OnDeactivate() { ListenCollisionEnter2D(false); }

        void ListenCollisionEnter2D(bool listen)
        {
            if (listen)
                Collider2D.OnCollisionEnter2D += Collider2D_OnCollisionEnter2D;
            else
                Collider2D.OnCollisionEnter2D -= Collider2D_OnCollisionEnter2D;
        }

        void Collider2D_OnCollisionEnter2D(CollisionData2D obj) { PlaySfx(); }

        void PlaySfx()
        {
            // An empty label, or no global audio actor in the scene, plays nothing.
            if(!string.IsNullOrEmpty(SfxActionLabel))
                Find.First<Ixtarex.VSS.AudioGlobalActorComponent>()?.StartAction(SfxActionLabel);
        }
    }
}
