/*
 * Marks a numbered stub that beavers stand on, and reacts to hits only while a beaver is on its
 * tile.
 */
using JetBrains.Annotations;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Game.Scripts.TapLogic;

namespace Game.Scripts.Beaver
{
    [Component("Scripts/Stub", false), UsedImplicitly]
    public class Stub : Component, IHittable, IFastAccess
    {
        /// <summary>
        /// BeaverPlacer compares this number to pick stubs, and Beaver uses it to choose a jump
        /// side.
        /// </summary>
        [Variable]
        public int Number { internal get; set; }
        public Tile Tile => GameObject.GetComponent<BoardElements.Attachment>().Tile;
        public AnimationActivator AnimationActivator => GameObject.GetComponent<AnimationActivator>();
        
        public void Hit(ClusterProviderType clusterProviderType)
        {
            if (Tile.Attachments.Exists(x => x.GameObject.GetComponent<Beaver>() != null))
            {
                AnimationActivator.AnimationActivated();
            }
        }

        public void Destroy()
        {
            // KillBeaver calls this to remove a stub.
            this.GameObject.Destroy();
        }

        private void OnClipEnd()
        {
        }
    }
}
