/*
 * Flies an object from StartWorldPosition to EndWorldPosition along three keyframed curves, one
 * per axis. SetupGameObjectForMovement builds the curves once from Duration, OutroTime and
 * ApexPositionOffset. It then starts a coroutine that, at each step, samples all three curves at
 * the running time, writes the world position and waits for a fixed update. The time advances by
 * frame time before the outro window and by a fixed 0.2 inside it, and OnFinishMovement is called
 * once time passes Duration. All properties must be set before the setup call, because both the
 * curves and the coroutine read them.
 */
using System.Collections.Generic;
using Game.Flyer;
using Ixtarex.Engine;

namespace Game.Animation.FlyerAnimator.Movement
{
    public class CurveMovement : Movement
    {
        #region Properties
        public Vector3 StartWorldPosition
        {
            private get;
            set;
        }

        public Vector3 ApexPositionOffset
        {
            private get;
            set;
        }

        public Time OutroTime
        {
            private get;
            set;
        }

        private Curve curveX;
        private Curve curveY;
        private Curve curveZ;
        #endregion

        #region PublicMethods
        public override void SetupGameObjectForMovement()
        {
            CalculateCurves(Duration);

            var iterator = CoroutineHelper.Iterate(GameObject, coroutine =>
            {
                return MoveAlongCurves();

                IEnumerator<object> MoveAlongCurves()
                {
                    // deltaTime starts at 0, so the first sample is taken at time 0, which is the
                    // start position.
                    var deltaTime = 0.0f;
                    var time = 0.0f;

                    // Non-zero only for durations under 0.2, where it is negative and moves the
                    // outro test earlier. For example, Duration 0.1 gives -0.1, so the outro step
                    // begins once time + 0.1 reaches startOfTransitionOutro.
                    var durationSecondsDelay = Duration < 0.2f
                        ? Duration - 0.2f
                        : 0.0f;
                    var startOfTransitionOutro = Duration - OutroTime;
                    while (time <= Duration)
                    {
                        time += deltaTime;

                        var finalPosition = new Vector3(
                            curveX.GetCurveValue(StartWorldPosition.X, EndWorldPosition.WorldPosition.X, time),
                            curveY.GetCurveValue(StartWorldPosition.Y, EndWorldPosition.WorldPosition.Y, time),
                            curveZ.GetCurveValue(StartWorldPosition.Z, EndWorldPosition.WorldPosition.Z, time));

                        GameObject.WorldPosition = finalPosition;

                        yield return coroutine.WaitForFixedUpdate();

                        // Step choice after each wait: the first branch applies only when Duration
                        // is at least 0.2. Inside the outro window the step is 0.2 scaled by
                        // GameObjectEquivalent; with Duration 2 and OutroTime 0.5 that window
                        // starts at time 1.5. Before the window the step is the scaled frame time.
                        if (time + deltaTime >= Duration + 0.2f && Duration >= 0.2f)
                            deltaTime = Duration - time;
                        else if (time - durationSecondsDelay >= startOfTransitionOutro)
                            deltaTime = ((Time) 0.2f).GameObjectEquivalent(GameObject);
                        else
                            deltaTime = Time.DeltaTime.GameObjectEquivalent(GameObject);
                    }

                    OnFinishMovement?.Invoke();
                }
            });

            // Reset and one MoveNext start the iteration that CoroutineHelper.Iterate returns for
            // this object.
            iterator.Reset();
            iterator.MoveNext();
        }
        #endregion

        #region PrivateMethods
        private void CalculateCurves(Time duration)
        {
            // Splits the duration into phases. With duration 5 and OutroTime 1, the apex ramp
            // starts at 3, the outro at 4, and apexDuration is 0.1 * (4 - 3) = 0.1.
            var startOfApexCurve = 3 * duration / 5f;
            var startOfOutroCurve = duration - OutroTime;
            var partOfApexDuration = 0.1f;
            var apexDuration = partOfApexDuration * (startOfOutroCurve - startOfApexCurve);

            // X reaches 10 percent of the offset at the apex start and the full offset
            // apexDuration later. It holds the full offset until apexDuration before the outro,
            // drops to 90 percent at the outro, and arrives at the end halfway between the outro
            // and the duration. With the numbers above its keys sit at 0, 3, 3.1, 3.9, 4, 4.5 and
            // 5.
            curveX = new Curve(duration,
                new Keyframe(0, StartWorldPosition.X),
                new Keyframe(startOfApexCurve, StartWorldPosition.X + (0.1f * ApexPositionOffset.X)),
                new Keyframe(startOfApexCurve + apexDuration, StartWorldPosition.X + ApexPositionOffset.X),
                new Keyframe(startOfOutroCurve - apexDuration, StartWorldPosition.X + ApexPositionOffset.X),
                new Keyframe(startOfOutroCurve, StartWorldPosition.X + (0.9f * ApexPositionOffset.X)),
                new Keyframe((startOfOutroCurve + duration) / 2, EndWorldPosition.WorldPosition.X), new Keyframe(duration, EndWorldPosition.WorldPosition.X));

            // Y has no halfway key before the end. Its shoulder keys sit one frame time either
            // side of the apex start and the outro start, and they use 10 and 90 percent of a
            // PathsPerlin value instead of the offset.
            curveY = new Curve(duration,
                new Keyframe(0, StartWorldPosition.Y),
                new Keyframe(startOfApexCurve - Time.DeltaTime, StartWorldPosition.Y + (PathsPerlin.GetPerlinValue(Constants.GridX, Constants.GridY, Constants.GridZ, FlyerPosition.EMBEDDED_ANIM_POSTIION_X, FlyerPosition.EMBEDDED_ANIM_POSTIION_Y, FlyerPosition.EMBEDDED_ANIM_POSTIION_Z) * 0.1f)),
                new Keyframe(startOfApexCurve + Time.DeltaTime, StartWorldPosition.Y + ApexPositionOffset.Y),
                new Keyframe(startOfOutroCurve - Time.DeltaTime, StartWorldPosition.Y + ApexPositionOffset.Y),
                new Keyframe(startOfOutroCurve + Time.DeltaTime, StartWorldPosition.Y + (PathsPerlin.GetPerlinValue(Constants.GridX, Constants.GridY, Constants.GridZ, FlyerPosition.EMBEDDED_ANIM_POSTIION_X, FlyerPosition.EMBEDDED_ANIM_POSTIION_Y, FlyerPosition.EMBEDDED_ANIM_POSTIION_Z) * 0.9f)),
                new Keyframe(duration, EndWorldPosition.WorldPosition.Y));

            // Z keeps the X timing but, like Y, uses 10 and 90 percent of the PathsPerlin value
            // for its shoulder keys.
            curveZ = new Curve(duration,
                new Keyframe(0, StartWorldPosition.Z),
                new Keyframe(startOfApexCurve, StartWorldPosition.Z + (PathsPerlin.GetPerlinValue(Constants.GridX, Constants.GridY, Constants.GridZ, FlyerPosition.EMBEDDED_ANIM_POSTIION_X, FlyerPosition.EMBEDDED_ANIM_POSTIION_Y, FlyerPosition.EMBEDDED_ANIM_POSTIION_Z) * 0.1f)),
                new Keyframe(startOfApexCurve + apexDuration, StartWorldPosition.Z + ApexPositionOffset.Z),
                new Keyframe(startOfOutroCurve - apexDuration, StartWorldPosition.Z + ApexPositionOffset.Z),
                new Keyframe(startOfOutroCurve, StartWorldPosition.Z + (PathsPerlin.GetPerlinValue(Constants.GridX, Constants.GridY, Constants.GridZ, FlyerPosition.EMBEDDED_ANIM_POSTIION_X, FlyerPosition.EMBEDDED_ANIM_POSTIION_Y, FlyerPosition.EMBEDDED_ANIM_POSTIION_Z) * 0.9f)),
                new Keyframe(duration, EndWorldPosition.WorldPosition.Z));
        }
        #endregion
    }
}
