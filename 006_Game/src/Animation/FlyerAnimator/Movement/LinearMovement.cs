/*
 * Moves an object toward EndWorldPosition in steps of 0.1 seconds of coroutine wait, asking
 * PathsPerlin for each next position. Once per run, it draws a random index from Random.Range
 * between 3 and 3 plus the template's linear position count. That index goes into the path query
 * together with fixed grid and embedded-position constants. Each step also passes the object's
 * current position and a progress value t between 0 and 1. OnFinishMovement is invoked after
 * elapsed passes Duration.
 */
using System;
using System.Collections.Generic;
using Game.Flyer;
using Ixtarex.Engine;

namespace Game.Animation.FlyerAnimator.Movement
{
    public class LinearMovement : Movement
    {
        #region Properties
        public Curve FallbackInterpolate { set; private get; }
        #endregion

        #region PublicMethods
        public override void SetupGameObjectForMovement()
        {
            var iterator = CoroutineHelper.Iterate(GameObject, coroutine =>
            {
                return MoveAlongPath();

                IEnumerator<object> MoveAlongPath()
                {
                    const int minElements = 3;
                    var elapsed = 0f;

                    var index = Random.Range(minElements, PathsPerlin.GetLinearPositionsNumber(GameObject.Template.Name) + minElements);
                    var parametersForGetPosition = new LinearMovementParameters
                    {
                        StartPosition = FlyerPosition.EMBEDDED_ANIM_POSTIION_X,
                        EndPosition = index,
                        YPositionAux = FlyerPosition.EMBEDDED_ANIM_POSTIION_Y,
                        ZPositionAux = FlyerPosition.EMBEDDED_ANIM_POSTIION_Z,
                        GridX = Constants.GridX,
                        GridY = Constants.GridY,
                        GridZ = Constants.GridZ,
                        PlaceNamePath = GameObject.Template.Name
                    };

                    while (elapsed <= Duration)
                    {
                        var t = elapsed / Duration;
                        // t is elapsed / Duration, clamped to 0 to 1; with Duration 1 it runs 0,
                        // 0.1, 0.2 and so on. The current position, not the start, is passed as
                        // the origin.
                        GameObject.WorldPosition = PathsPerlin.GetPositionOnPath(parametersForGetPosition, GameObject.WorldPosition, EndWorldPosition.WorldPosition, Math.Max(0f, Math.Min(1f,  t)));
                        // elapsed grows by the fixed wait, not by measured time, so the number of
                        // steps depends only on Duration.
                        elapsed += 1 / 10.0f;
                        yield return coroutine.WaitForSeconds(1 / 10.0f);
                    }

                    OnFinishMovement?.Invoke();
                }
            });

            iterator.Reset();
            iterator.MoveNext();
        }
        #endregion
    }
}
