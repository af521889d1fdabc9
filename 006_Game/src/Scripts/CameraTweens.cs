using System.Collections;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Tweens of a camera: TweenOrthographicSize changes an orthogonal camera's size
    /// (its magnification) to the given one over half a second.
    /// </summary>
    public static class CameraTweens
    {
        private const float kDuration = 0.5f;

        public static Coroutine TweenOrthographicSize(this CameraComponent camera, float size)
        {
            var tween = new Coroutine(Resize(camera, size));
            camera.GameObject.AddComponent(tween);
            return tween;
        }

        private static IEnumerator Resize(CameraComponent camera, float size)
        {
            float start = camera.Magnification;
            for (float t = 0f; t < kDuration; t += (float)Time.DeltaTime)
            {
                camera.Magnification = start + (size - start) * (t / kDuration);
                yield return null;
            }

            camera.Magnification = size;
        }
    }
}
