/*
 * Drives a VFX flyer from a start position to a target, advancing one step on each VFX Tick event
 * through the Intro, Interlude and Outro states. The constructor subscribes to Tick and
 * RemovedFromStage. Kill, or removal from stage, unsubscribes both, and after that nothing moves.
 * On each tick the IFlyerMovement advances the start position's game object. That object's
 * distances to the start and to the target give a progress value. UpdateVfxPos uses it to lerp the
 * VFX and each extra part between their start and target screen positions, projected through the
 * play camera. On arrival the VFX is hidden and paused, and onComplete is called; it is never
 * called more than once.
 */
using Game;
using Game.Flyer;
using Game.Scripts.Events;
using Game.Utils;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;
using System;
using System.Threading;

namespace UserInterface.Flyers
{
    public class FlyerTween
    {
        /// <summary>
        /// Only Intro and Interlude have tick handling. Outro marks a flyer that has arrived and
        /// already reported completion.
        /// </summary>
        private enum State
        {
            Intro,
            Interlude,
            Outro,
        }

        /// <summary>
        /// Cancellation is checked on every tick before the pause flag. A cancelled flyer therefore
        /// still calls onComplete (unless it has arrived and called it already) and detaches, even
        /// while paused.
        /// </summary>
        public CancellationToken CancellationToken
        {
            private get;
            set;
        }

        private readonly VFX vfx;

        /// <summary>
        /// May be null, in which case it is skipped. It runs either on arrival in Interlude or on
        /// cancellation before Outro, never both.
        /// </summary>
        private Action<FlyerTween> onComplete;

        /// <summary>
        /// Moves startPosition.gameObj on each tick. A null movement makes the first tick detach
        /// the tween.
        /// </summary>
        private IFlyerMovement movement;

        private FlyerPosition startPosition;
        private FlyerPosition targetPosition;

        private Angle startRotation;
        private float uiScaledSpeed;

        private FlyerTween.State state;

        private EaseHelper easeHelper;

        private string sfxAction;

        private bool paused;

        public FlyerTween(VFX vfx, FlyerPosition startPosition, FlyerPosition targetPosition, IFlyerMovement movement, float speed, Ixtarex.Engine.Time introDelay, Ixtarex.Engine.Time outroDelay,
                          Ixtarex.Engine.Time overrideMovementTime, Action<FlyerTween> onComplete = null, string sfxAction = null, EaseHelper easeHelper = null)
        {
            this.vfx = vfx;
            this.easeHelper = easeHelper;
            this.onComplete =  onComplete;
            this.sfxAction = sfxAction;

            this.startPosition = startPosition;
            this.targetPosition = targetPosition;

            // With a speed of 2 and a conversion factor of 100, this gives 200. At a DeltaTime of
            // 0.02, Intro then steps 200 × 0.8 × 0.02 = 3.2 per tick and Interlude steps 4.8.
            this.uiScaledSpeed = speed * UIManager.WORLDUNIT_TO_PXUNIT;
            this.movement = movement;

            // Read once from the first plane, so every later rotation lerp starts from the VFX's
            // rotation at construction. The VFX must have at least one plane.
            this.startRotation = vfx.planes[0].Rotation;

            // Subscribing here means the tween runs from the next VFX tick without a separate
            // start call.
            vfx.Tick += this.Instance_Tick;
            vfx.RemovedFromStage += this.Vfx_RemovedFromStage;
            this.state = FlyerTween.State.Intro;
        }

        /// <summary>
        /// Detaches both handlers, just as removal from stage does. It does not call onComplete, so
        /// killing a tween directly yields no completion callback.
        /// </summary>
        public void Kill()
        {
            this.vfx.Tick -= this.Instance_Tick;
            this.vfx.RemovedFromStage -= this.Vfx_RemovedFromStage;
        }

        /// <summary>
        /// Pausing freezes fading and movement. Nothing is reset, so Resume continues from the same
        /// state and position.
        /// </summary>
        public void Pause()
        {
            this.paused = true;
        }

        public void Resume()
        {
            this.paused = false;
        }

        private void Instance_Tick(object sender, EventArgs e)
        {
            if (this.vfx == null)
                return;

            // Without a movement the flyer can never reach Interlude, so the tween detaches at
            // once and does not call onComplete.
            if (this.movement == null)
            {
                this.Kill();
                return;
            }

            if (this.CancellationToken != null && this.CancellationToken.IsCancellationRequested)
            {
                // The callback runs before Kill, so it sees the tween still attached to the VFX. A
                // flyer in Outro reported its arrival already, so it is not reported again.
                if (this.onComplete != null && this.state != FlyerTween.State.Outro)
                    this.onComplete(this);

                this.Kill();
                return;
            }

            if(this.paused)
            {
                return;
            }

            // Outro has no case. An arrived flyer only repeats the checks above on each tick until
            // Kill, cancellation or removal from stage detaches it.
            switch(this.state)
            {
                case State.Intro:
                    {
                        // Fades in at 2 alpha per unit of DeltaTime, clamped to 1. Starting from
                        // 0, the VFX is opaque once DeltaTime totals 0.5; for example, 0.4 + 0.016
                        // × 2 = 0.432.
                        if (this.vfx.CurrentAlphaMultiplier < 1.0f)
                            this.vfx.CurrentAlphaMultiplier = Mathf.Clamp(this.vfx.CurrentAlphaMultiplier + Time.DeltaTime * 2.0f, 0.0f, 1.0f);

                        // A throwaway GameObject is placed at the start world position. It is
                        // rotated from the VFX's start rotation toward the start object's rotation
                        // by that object's NormalizedZ, so the play camera can say where the flyer
                        // shows on screen. It is disposed after use.
                        Ixtarex.Engine.GameObject obj = Ixtarex.Engine.GameObject.Create(Time.ZERO, Ixtarex.Engine.LayerMask.New(0));
                        obj.SetPosition(FVectorHelper.To2D(this.startPosition.WorldPosition));

                        Ixtarex.Engine.Angle rotation = Ixtarex.Engine.Angle.FromDegrees(this.startRotation.RadianAngle90);
                        Ixtarex.Engine.Angle toRotation = Ixtarex.Engine.Angle.FromDegrees(this.startPosition.gameObj.Rotation2DAsDegree);
                        obj.SetRotation(Ixtarex.Engine.Angle.Lerp(rotation, toRotation, this.startPosition.gameObj.NormalizedZ));
                        obj.CameraOffset = this.startPosition.gameObj.CameraOffset;

                        // The translation row (M41, M42, M43) of the camera's object matrix is
                        // taken as the screen position. It goes to the slave clip's Transform when
                        // that clip has an enabled EmbeddedAnimatorComponent, and to the VFX's
                        // Position otherwise.
                        Matrix4 objMatrix = UIManager.Current.PlayIxtarexCamera.GetObjectTransformMatrix(obj);
                        Vector3 objPosition = new Vector3(objMatrix.M41, objMatrix.M42, objMatrix.M43);

                        if(this.vfx.SlaveObject.AsMovieClip.IsComponentEnabled<EmbeddedAnimatorComponent>())
                        {
                            this.vfx.SlaveObject.AsMovieClip.Transform.position = objPosition;
                        }
                        else
                        {
                            this.vfx.Position = new Vector3(objMatrix.M41, objMatrix.M42, objMatrix.M43);
                        }

                        foreach (FlyerPosition part in this.startPosition.otherParts)
                        {
                            Ixtarex.Engine.GameObject p = Ixtarex.Engine.GameObject.Create(Time.ZERO, Ixtarex.Engine.LayerMask.New(0));
                            p.SetPosition(FVectorHelper.To2D(part.WorldPosition));

                            // Each part keeps its own rotation, shifted by the same offset between
                            // the VFX's start rotation and the start object's rotation, so parts
                            // turn together with the main flyer.
                            p.SetRotation(Ixtarex.Engine.Angle.FromDegrees(part.gameObj.Rotation2DAsDegree +
                                   (Ixtarex.Engine.Angle.FromDegrees(this.startRotation.RadianAngle90) - Ixtarex.Engine.Angle.FromDegrees(this.startPosition.gameObj.Rotation2DAsDegree))));

                            p.CameraOffset = part.gameObj.CameraOffset;

                            objMatrix = UIManager.Current.PlayIxtarexCamera.GetObjectTransformMatrix(p);
                            objPosition = new Vector3(objMatrix.M41, objMatrix.M42, objMatrix.M43);

                            // GUI parts are placed relative to the VFX, so its X and Y are
                            // subtracted. A part projected to (300, 200) on a VFX at (250, 180)
                            // ends up at (50, 20).
                            if (part.partReference.position.type == FlyerPartPositionType.GUI)
                            {
                                objPosition.x -= this.vfx.X;
                                objPosition.y -= this.vfx.Y;
                            }

                            part.partReference.vfx.X = objPosition.x;
                            part.partReference.vfx.Y = objPosition.y;

                            p.Dispose();
                        }

                        obj.Dispose();

                        // The movement moves startPosition.gameObj, not the VFX. The VFX follows
                        // only through the positioning above and UpdateVfxPos.
                        if (this.movement.Move(this.startPosition.gameObj, (this.uiScaledSpeed * 0.8f) * Time.DeltaTime))
                        {
                            this.state = FlyerTween.State.Interlude;

                            // Progress is the moved object's distance from the start position,
                            // unlerped over the range from 0 to its distance from the target. It
                            // is applied in the same tick as the switch to Interlude.
                            float progress = FMath.Unlerp(0f, this.startPosition.gameObj.Distance(this.targetPosition.WorldPosition),
                               this.startPosition.gameObj.Distance(this.startPosition.WorldPosition));

                            this.UpdateVfxPos(progress);
                        }
                    }
                    break;
                case State.Interlude:
                    {
                        float progress;

                        // Interlude steps at 1.2 times the scaled speed, which is 1.5 times the
                        // Intro step.
                        if (this.movement.Move(this.startPosition.gameObj, (this.uiScaledSpeed * 1.2f) * Time.DeltaTime))
                        {
                            // The VFX is hidden and paused before onComplete, so the callback sees
                            // state Outro and a hidden VFX. Progress 1 then sets everything on the
                            // target.
                            this.state = FlyerTween.State.Outro;
                            this.vfx.CurrentAlphaMultiplier = 0.0f;
                            vfx.prePaused = false;
                            vfx.Pause();

                            if(this.onComplete != null)
                            {
                                this.onComplete(this);
                            }

                            progress = 1.0f;
                        }
                        else
                        {
                            progress = FMath.Unlerp(0f, this.startPosition.gameObj.Distance(this.targetPosition.WorldPosition),
                                 this.startPosition.gameObj.Distance(this.startPosition.WorldPosition));
                        }

                        this.UpdateVfxPos(progress);
                    }
                    break;
            }
        }

        /// <summary>
        /// Places the VFX and each extra part on the screen point of a throwaway GameObject set at
        /// the given progress, where 0 is the start and 1 is the target. For example, 0.25 from (0,
        /// 0) to (100, 40) gives (25, 10).
        /// </summary>
        private void UpdateVfxPos(float progress)
        {
            Ixtarex.Engine.GameObject obj = Ixtarex.Engine.GameObject.Create(Time.ZERO, Ixtarex.Engine.LayerMask.New(0));

            // When start and target coincide, the lerp is skipped. The target point is used with
            // the start object's camera offset instead of the target's.
            if (this.startPosition.WorldPosition != this.targetPosition.WorldPosition)
            {
                Ixtarex.Engine.Angle angleDistance = this.startRotation;

                obj.SetPosition(Vector2.Lerp(FVectorHelper.To2D(this.startPosition.WorldPosition), FVectorHelper.To2D(this.targetPosition.WorldPosition), progress));

                Ixtarex.Engine.Angle rotation = Ixtarex.Engine.Angle.FromDegrees(angleDistance.RadianAngle90);
                Ixtarex.Engine.Angle toRotation = Ixtarex.Engine.Angle.FromDegrees(this.targetPosition.gameObj.Rotation2DAsDegree);
                obj.SetRotation(Ixtarex.Engine.Angle.Lerp(rotation, toRotation, this.targetPosition.gameObj.NormalizedZ));
                obj.CameraOffset = this.targetPosition.gameObj.CameraOffset;
            }
            else
            {
                obj.SetPosition(FVectorHelper.To2D(this.targetPosition.WorldPosition));

                Ixtarex.Engine.Angle rotation = Ixtarex.Engine.Angle.FromDegrees(this.startRotation.RadianAngle90);
                Ixtarex.Engine.Angle toRotation = Ixtarex.Engine.Angle.FromDegrees(this.targetPosition.gameObj.Rotation2DAsDegree);
                obj.SetRotation(Ixtarex.Engine.Angle.Lerp(rotation, toRotation, this.targetPosition.gameObj.NormalizedZ));
                obj.CameraOffset = this.startPosition.gameObj.CameraOffset;
            }

            Matrix4 objMatrix = UIManager.Current.PlayIxtarexCamera.GetObjectTransformMatrix(obj);
            Vector3 objPosition = new Vector3(objMatrix.M41, objMatrix.M42, objMatrix.M43);

            if(this.vfx.SlaveObject.AsMovieClip.IsComponentEnabled<EmbeddedAnimatorComponent>())
            {
                this.vfx.SlaveObject.AsMovieClip.Transform.position = objPosition;
            }
            else
            {
                this.vfx.Position = new Vector3(objMatrix.M41, objMatrix.M42, objMatrix.M43);
            }

            foreach (FlyerPosition part in this.startPosition.otherParts)
            {
                Ixtarex.Engine.GameObject p = Ixtarex.Engine.GameObject.Create(Time.ZERO, Ixtarex.Engine.LayerMask.New(0));

                // Each start part is paired with the target part that has the same id, so every
                // start part id needs a counterpart on the target.
                FlyerPosition partTarget = this.targetPosition.FindPartPosition(part.id);

                p.SetPosition(Vector2.Lerp(FVectorHelper.To2D(part.WorldPosition), FVectorHelper.To2D(partTarget.WorldPosition), progress));
                // Parts keep their own start rotation here, unlike the main flyer, whose rotation
                // is lerped toward the target's.
                p.SetRotation(part.gameObj.Rotation2D);
                p.CameraOffset = part.gameObj.CameraOffset;

                objMatrix = UIManager.Current.PlayIxtarexCamera.GetObjectTransformMatrix(p);
                objPosition = new Vector3(objMatrix.M41, objMatrix.M42, objMatrix.M43);

                if (part.partReference.position.type == FlyerPartPositionType.GUI)
                {
                    objPosition.x -= this.vfx.X;
                    objPosition.y -= this.vfx.Y;
                }

                part.partReference.vfx.X = objPosition.x;
                part.partReference.vfx.Y = objPosition.y;

                p.Dispose();
            }

            obj.Dispose();
        }

        /// <summary>
        /// Detaches the same handlers as Kill without calling onComplete, so a flyer taken off
        /// stage before arriving reports nothing.
        /// </summary>
        private void Vfx_RemovedFromStage(object sender, EventArgs args)
        {
            this.vfx.Tick -= this.Instance_Tick;
            this.vfx.RemovedFromStage -= this.Vfx_RemovedFromStage;
        }
    }
}
