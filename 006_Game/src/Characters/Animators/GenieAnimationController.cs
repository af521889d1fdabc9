/*
 * Runs the Genie skill. It plays a big or normal skill animation by cluster type and picks the
 * matching position set. When the "MagicHappens" animator event fires, it plays a sound and places
 * an activation VFX on the target tile. It then spawns the tile's explosion VFX, whose callback
 * makes the VFX follow a tween channel and finishes the tile. OnSkillOver and OnTileAdded move
 * through the position queue, running ClusterAction or going back.
 */
using System.Collections.Generic;
using System.Collections;

using Ixtarex.Aspects;
using Ixtarex.Engine;

using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Sequences;
using Game.Utils;
using System;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Genie")]
    public class GenieAnimationController : CharacterAnimationController, IFastAccess
    {
        Queue<Tile> targets;

        public float DistanceFromTarget { set; private get; }
        public float MagicOffsetY { set; private get; }

        protected override void OnSkillClusterActivated(Cluster cluster)
        {
            // The animation starts before SetTargets, and any cluster type other than these two
            // throws before targets are set.
            switch (cluster.ClusterType)
            {
                case ClusterType.Equilateral:
                    GameObject.GetComponent<AnimationComponent>().PlayOne("BiggestSkill");
                    break;
                case ClusterType.Triangle:
                    GameObject.GetComponent<AnimationComponent>().PlayOne("NormalSkill");
                    break;
                default:
                    throw new InvalidOperationException();
            }
            SetTargets(cluster);
        }

        void OnSkillOver()
        {
            positions.Shift();
            if (positions.Count > 0 && targetTile != null)
                ClusterAction();
            else
                GoBack();
        }

        void OnTileAdded(Tile tile)
        {
            if (positions.Count > 0)
            {
                tile.debug.DebugName = "ChillerAdded";
                ClusterAction(tile);
            }
        }

        void DoMagic()
        {
            AudioManager.Instance.OnEvent("GenieMagicColor");
            // Passed as the tween's duration argument in setup.
            long time = 1300;

            Tween tween = new Tween();
            // Four named channels go from their start values to their end values. y1 goes from 0
            // to 0.15, and y2 and y3 go from -0.1 and 0.1 to -1 + MagicOffsetY.
            tween.setup(new string[] { "y1", "y2", "y3", "x1" }, new float[] { 0f, - 0.1f, 0.1f, 0f }, new float[] { 0.15f, -1f + MagicOffsetY, -1f + MagicOffsetY, 0f }, time);

            GameObject vfxObject = Instantiate(ActivationVfxTemplate);
            // Child of the target tile: 3 units out on z, turned 180 degrees around y, at unit
            // scale.
            vfxObject.Transform.Parent = targetTile.GameObject.Transform;
            vfxObject.Transform.LocalPosition = new Vector3(x: 0, y: 0, z: 3f);
            vfxObject.Transform.LocalEulerAngles = new Vector3(0, 180, 0);
            vfxObject.Transform.LocalScale = Vector3.One;

            CullMode cullMode = vfxObject.GetComponent<MaterialComponent>().CullMode;
            Action<MaterialComponent> onMatInit = (mat) =>
            {
                mat.CullMode = cullMode;
            };
            // The explosion VFX is instantiated with a callback and a copy of vfxObject. The
            // callback hooks the tween and finishes the target tile, and it dereferences targetVfx
            // directly, so targetVfx must be set by then.
            Instantiate(targetTile.ExplosionVfxTemplate, () =>
            {
                Action changePos = null;
                // Set to null first so the listener can remove itself once vfxObject is gone.
                // Until then it moves vfxObject's local y to the tween's y1 value.
                changePos = () =>
                {
                    if (vfxObject == null)
                    {
                        tween.StopListen(changePos);
                    }
                    else
                        vfxObject.Transform.LocalPosition = new Vector3(x: 0, y: tween.GetValue("y1"), z: 3f);
                };
                tween.Listen(changePos);
                targetTile.ExplosionFinish(targetVfx.GameObject);
            }, Instantiate(vfxObject));
        }

        void SetTargets(Cluster cluster)
        {
            // Equilateral clusters use positions.Magic, and every other type uses mediumPositions.
            positions.Indexer = cluster.ClusterType == ClusterType.Equilateral ? positions.Magic : mediumPositions;
        }

        protected override void Animator_EventHandlers(object sender, AnimatorEventArgs e)
        {
            switch (e.Name)
            {
                case "MagicHappens":
                    DoMagic();
                    break;
            }
        }
    }
}
