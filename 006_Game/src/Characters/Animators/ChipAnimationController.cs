/*
 * Runs the Chip character's skill. When a skill cluster activates, it picks a path of target
 * positions from the cluster shape and drag direction, starts the energy particles, and moves the
 * chip toward the cluster. On arrival it takes one hit point from the chip. While hit points
 * remain, it walks the position queue and moves to the first tile near the target if ammo is left;
 * otherwise it goes back. The "TriggerMagic" animator event sends the chip toward the bar, and
 * every move ends in ClusterAction and impact FX.
 */
using Game.Scripts;
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Game.Utils;
using Game.Scripts.TapLogic;
using Game.Characters.Animators.Decoration;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Chip")]
    public class ChipAnimationController : DecorableCharacterAnimationController, IFastAccess
    {
        /// <summary>
        /// Queue of target tiles. Its Indexer picks which position set it yields and is chosen per
        /// cluster type in OnSkillClusterActivated_Base.
        /// </summary>
        readonly Utils.PositionQueue positions;

        public Vector3 LeftSkillParticlePositionOffset
        {
            set
            {
                // Each assignment subscribes one more handler rather than storing a value. Only
                // attachments whose origin is OffLeft get this offset.
                OnSkillAttachmentCreated += (skillAttachment) =>
                {
                    if (skillAttachment is BubbleShotParticles bubbleParticles && bubbleParticles.ParticleOrigin == SkillParticleOrigin.OffLeft)
                    {
                        bubbleParticles.ParticleOffset = value;
                    }
                };
            }
        }

        public Vector3 RightSkillParticlePositionOffset
        {
            set
            {
                // Same pattern as the left offset, but only attachments whose origin is OffRight
                // are changed.
                OnSkillAttachmentCreated += (skillAttachment) =>
                {
                    if (skillAttachment is BubbleShotParticles bubbleParticles && bubbleParticles.ParticleOrigin == SkillParticleOrigin.OffRight)
                    {
                        bubbleParticles.ParticleOffset = value;
                    }
                };
            }
        }

        public string LeftSkillParticleTemplateName { set; private get; }

        public string RightSkillParticleTemplateName { set; private get; }

        public Vector3 PositionOffset
        {
            set
            {
                // Set to null first so the lambda can refer to itself and unsubscribe once the
                // GameObject is gone.
                Action func = null;

                func = () =>
                {
                    if (GameObject == null)
                    {
                        OnStop -= func;
                    }
                    else
                    {
                        // The offset is added on every OnStop, so it builds up. An offset of (0,
                        // 0.5, 0) moves the object up 1.5 after three stops.
                        GameObject.Transform.LocalPosition += value;
                    }
                };

                OnStop += func;
            }
        }
        public Time MoveToTargetDuration { set; private get; }
        public Time MoveToBarDuration { set; private get; }
        public Game.Utils.EaseHelper.BaseFunction EaseType { set; private get; }
        public Game.Utils.EaseHelper.Direction Direction { set; private get; }

        protected override void OnSkillClusterActivated_Base(Cluster cluster)
        {
            SetPosition(cluster, ChipTile, () =>
            {
                // Hit points drop before the check, so a chip with 1 hit point is destroyed on its
                // first arrival.
                ChipTile.HitPoints--;

                if (ChipTile.HitPoints > 0)
                {
                    UpdateSkillUseLoop();
                    // Null heads and heads not near the target are dequeued. With no ammo, break
                    // leaves the loop without dequeuing and GoBack runs.
                    while (positions.Count > 0)
                    {
                        Tile bubble = positions.Peek();
                        if (bubble != null)
                        {
                            if (ChipTile.currentAmmo > 0)
                            {
                                if (cluster.IsNearTarget(ChipTile.Column, bubble.currentPosition))
                                {
                                    //MoveToCluster
                                    MoveTo(new Vector3((float)bubble.currentPosition.column, (float)cluster.GetColumnById(bubble.currentPosition.column).Row, 0), duration: MoveToTargetDuration);
                                    StartBubbleVFX(GameObject.Transform.LocalPosition);
                                    // Returning here skips the Dequeue below, so the chosen tile
                                    // stays at the head of the queue.
                                    return;
                                }
                            }
                            else break;

                        }
                        positions.Dequeue();
                    }

                    // Reached once the queue has been emptied or no ammo remains.
                    GoBack();
                }
                else
                {
                    Destroy();
                }
            });

            // Runs right after SetPosition is called. A cluster type other than these two throws
            // before the particles start.
            switch(cluster.ClusterType)
            {
                case ClusterType.Equilateral:
                    positions.Indexer = DraggedDirection == DraggedDirection.Right ? positions.ArcRightTop : positions.ArcLeftTop;
                    // The particles go on the side opposite the drag, one unit up for Equilateral.
                    energyParticles.Position = new Vector3(DraggedDirection == DraggedDirection.Right ? -1f : 1f, 1f, 0f);
                    break;
                case ClusterType.Triangle:
                    positions.Indexer = DraggedDirection == DraggedDirection.Right ? positions.Right : positions.Left;
                    // Triangle uses the same side rule but keeps the particles at y = 0.
                    energyParticles.Position = new Vector3(DraggedDirection == DraggedDirection.Right ? -1f : 1f, 0f, 0f);
                    break;
                default:
                    throw new InvalidOperationException();
            }

            energyParticles.Start();
        }

        protected override void Animator_EventHandlers_Base(object sender, AnimatorEventArgs e)
        {
            switch (e.Name)
            {
                // Maps animator clip events to sounds, or to the bar move in Action. Other names
                // are ignored.
                case "PickupSound":
                    AudioManager.Instance.OnEvent("ChipPickup");
                    break;
                case "TriggerMagic":
                    Action();
                    break;
                case "Bubble-Shoot-Character":
                    AudioManager.Instance.OnEvent("ChipBubbleshoot");
                    break;
            }
        }

        void Action()
        {
            // Takes the next position from the queue and truncates its column to an int. The y
            // target is targetBubble's distance from the barrier.
            int ballColumn = (int)(positions.Shift().currentPosition.column);
            MoveTo(new Vector3(ballColumn, targetBubble.currentDistanceFromBarrier, 0), duration: MoveToBarDuration);
        }

        void UpdateSkillUseLoop()
        {
            // Counts skill uses modulo Total_SkillUse. With Total_SkillUse = 3 the counter goes 1,
            // 2, 0, so ammo is spent and OnStop fires only on every third call.
            Current_SkillUse++;
            if (Current_SkillUse >= Total_SkillUse)
            {
                Current_SkillUse = 0;
            }

            // When Total_SkillUse is 1 or less, every call wraps to 0 and spends ammo while any
            // remains.
            if (Current_SkillUse == 0 && ChipTile.currentAmmo > 0)
            {
                ChipTile.currentAmmo--;
                OnStop?.Invoke();
            }
        }

        void MoveTo(Vector3 position, Time duration)
        {
            // destinationPosition keeps the target so other members can read it.
            destinationPosition = position;
            Sequence sequence = new Sequence();

            Tween tween = new Tween(GameObject.Transform, 0, new Vector3(destinationPosition.x, destinationPosition.y, destinationPosition.z), duration);
            tween.easeType = EaseType;
            tween.easeDirection = Direction;

            tween.play();

            // When the tween ends, a sound plays and ClusterAction runs.
            tween.onStop += delegate
            {
                AudioManager.Instance.OnEvent("TRIGGER_BUBBLE");
                ClusterAction();
            };

            sequence.play(tween);

            // When the sequence ends, impact FX start at the final world position, and OnClipEnd
            // is passed on as their callback.
            sequence.onStop += delegate
            {
                StartImpactFX(GameObject.Transform.Position, OnClipEnd);
            };
        }

        void StartBubbleVFX(Vector3 position)
        {
            // If the chip's template name matches the left template, the OffLeft attachment is
            // used. Any other name, null included, gets OffRight.
            BubbleShotParticles bubbleParticle = ChipTile.ParticleTemplateName == LeftSkillParticleTemplateName ? GetSkillAttachment<BubbleShotParticles>(SkillParticleOrigin.OffLeft) : GetSkillAttachment<BubbleShotParticles>(SkillParticleOrigin.OffRight);

            bubbleParticle.Start(position);
        }
    }
}
