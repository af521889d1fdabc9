using System.Collections;
using Game.Components;
using Ixtarex.Engine;

namespace Game.Characters
{
    /// <summary>
    /// Moves the camera to a selected character's details: along the character's curve, while the
    /// character grows to its level-end scale.
    /// </summary>
    public class CharacterEnterDetailsAnimator : Component
    {
        private GameObject characterNode;
        private MonoSimpleCurve3 curve;
        private float scale;

        public static CharacterEnterDetailsAnimator NewInstance(Collection collection, GameObject characterNode, MonoSimpleCurve3 curve, float scale)
        {
            var animator = characterNode.AddComponent<CharacterEnterDetailsAnimator>();
            (animator.characterNode, animator.curve, animator.scale) = (characterNode, curve, scale);
            return animator;
        }

        /// <summary>
        /// Pans the camera to the curve's end, the character, in the given time.
        /// </summary>
        public IEnumerator MoveCameraToDetails(Transform camera, Time length)
        {
            var start = camera.position;
            var startScale = characterNode.LocalScale;
            for (float elapsed = 0; elapsed < length; elapsed += Time.DeltaTime)
            {
                camera.position = Vector3.Lerp(start, curve.GameObject.WorldPosition, elapsed / length);
                characterNode.LocalScale = Vector3.Lerp(startScale, new Vector3(scale, scale, scale), elapsed / length);
                yield return null;
            }
            camera.position = curve.GameObject.WorldPosition;
        }
    }
}
