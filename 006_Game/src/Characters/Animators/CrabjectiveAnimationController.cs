/*
 * Makes the boss crab end the level on contact. The first 2D collision tells LogicManager,
 * destroys a child character controller, and hides level objects. It then shows the lose window
 * titled "Killed by Boss" and plays the lose animation, with BossCollisionAfter run once that
 * animation finishes.
 */
using Game.Labels;
using Game.Scripts.Conditions;
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Crabjective")]
    public class CrabjectiveAnimationController : CharacterAnimationController, IFastAccess
    {
        /// <summary>
        /// Set on the first collision so any later collisions do nothing.
        /// </summary>
        bool isDestroying;

        //To cut Animation
        public Time DestroyAfterCutTime
        {
            // Same scheme as the crab, but counted down from 3.85 seconds. A cut time of 1 s gives
            // 2.85.
            set { GameObject.GetComponent<MeshAnimator>().TimeTillInsta = 3.85f - value.TotalSeconds; }
        }

        public override void OnStart()
        {
            GameObject.GetComponent<MeshCollider>().OnCollisionEnter2D += Crabjective_OnCollisionEnter2D;
        }

        /// <summary>
        /// Overridden empty, so nothing runs on stop here, base behavior included.
        /// </summary>
        public override void OnStop()
        {

        }

        private void Crabjective_OnCollisionEnter2D(CollisionData2D obj)
        {
            if (!isDestroying)
            {
                isDestroying = true;
                LogicManager.Instance.BossCollision();

                CharacterAnimationController childBoss = null;
                // If more than one child has a controller, the last one found is kept.
                foreach (var child in LogicObject.GetChildren())
                {
                    if (child.GetComponent<CharacterAnimationController>() is CharacterAnimationController controller)
                        childBoss = controller;
                }

                if (childBoss != null)
                {
                    childBoss.Destroy();
                }

                LogicManager.Instance.HideAllLevelObjs();

                InGameGui.Instance.playerLooseWindow.GetChild("Title").Get<TextComponent>().Text = "Killed by Boss";

                InGameGui.Instance.playerLooseWindow.IsActive = true;
                InGameGui.Instance.ShowPopup = true;
                Io.Animator.Play(LogicManager.Instance.PlayerLooseAnimation).Then(() => { LogicManager.Instance.BossCollisionAfter(); });
            }
        }
    }
}
