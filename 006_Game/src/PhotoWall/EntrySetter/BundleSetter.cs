/*
 * Places a reward mesh on the photo wall for the entry selected in PhotoWall.Collection. Setup
 * finds that entry's cell in PhotoWall.EntryIndexToGameObject, the map CharacterSetter fills, and
 * switches the cell on. It then instantiates meshResource with the cell as argument and re-parents
 * the copy under PhotoWall.PlacementGameObject. Entries after the first get a small random offset,
 * and the copy is left disabled with its intro trigger and idle sprite animation preset.
 */
using System;
using Game.Components;
using Ixtarex.Engine;

namespace Game.PhotoWall.EntrySetter
{
    public class BundleSetter : MeshSetter
    {
        public static string Id { get; } = "BundleSetter";
        public static string GetAnimationClipName { get; } = "reveal";
        public static string OpenAnimationClipName { get; } = "open_anim";
        public static string OpenIdleAnimationClipName { get; } = "open_idle";
        public static string MoveBackAnimationClipName { get; } = "open_back";

        public bool IsClaimed { private get; set; }

        public override string EntryId => Id;

        public override void Setup()
        {
            // Without a mesh nothing happens, and Played is not counted.
            if (meshResource == null)
                return;

            Played++;
            var cellProgressGameObject = PhotoWall.EntryIndexToGameObject[PhotoWall.Collection.CurrentEntryIndex];
            cellProgressGameObject.SetActive(true);
            var rewardGameObject = meshResource.Instantiate(cellProgressGameObject);
            // Index 0 keeps its instantiated position; later entries get a value whose magnitude
            // lies between 0.05 and 0.1 with a random sign. For example, val 0.5 gives
            // 0.5*0.05+0.05 = 0.075 and val -0.5 gives -0.075, which is fed to Position.Changed
            // with index 1.
            if (PhotoWall.Collection.CurrentEntryIndex > 0)
            {
                Random rand = new Random();
                double val = (rand.NextDouble() * 2) - 1;
                float min = 0.05f;
                float max = 0.1f;
                float randValue = (float)(val * (max - min)) + ((val / 1.0f >= 0.0f) ? min : -min);
                rewardGameObject.Position = rewardGameObject.Position.Changed(1, randValue);
            }
            rewardGameObject.AttachAsChild(PhotoWall.PlacementGameObject);
            // The copy stays hidden here; the trigger activator and sprite animation below only
            // prepare its appearance.
            rewardGameObject.IsEnabled = false;
            var spr = rewardGameObject.GetComponent<GameObjectSprite>();
            var animTrigger = rewardGameObject.GetComponent<AnimationActivatorOnTrigger>();
            animTrigger.Activator = "Act_intro_anim";
            spr.SetAnimation("bundle_idle");
        }

        private void AddAnimationActivator(GameObject rewardGameObject)
        {
            rewardGameObject.AddComponent<AnimationActivatorOnTrigger>();
        }
    }
}
