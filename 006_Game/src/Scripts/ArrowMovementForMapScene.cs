using System.Collections;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Moves the camera of a map scene: TweenTo slides its object to a position over half a second.
    /// </summary>
    [Component("Scripts/ArrowMovementForMapScene")]
    public class ArrowMovementForMapScene : Component
    {
        private const float kDuration = 0.5f;

        public Coroutine TweenTo(Vector3 position)
        {
            var tween = new Coroutine(Move(position));
            GameObject.AddComponent(tween);
            return tween;
        }

        private IEnumerator Move(Vector3 target)
        {
            Vector3 start = GameObject.WorldPosition;
            for (float t = 0f; t < kDuration; t += (float)Time.DeltaTime)
            {
                GameObject.WorldPosition = Vector3.Lerp(start, target, t / kDuration);
                yield return null;
            }

            GameObject.WorldPosition = target;
        }
    }
}
