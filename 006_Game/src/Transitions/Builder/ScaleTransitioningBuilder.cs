/*
 * Sets up a scale transitioning for one game object. The end scale is written straight into the
 * object's own scale, as a ratio. A ScaleTransitioning is then built, or played, from the object
 * and the chosen ease.
 */
using Game.Transitions;
using Game.Utils;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Game.Transitions.Builder
{
    public class ScaleTransitioningBuilder : IScaleTransitioningBuilder
    {
        private readonly GameObject target;
        private EaseHelper.BaseFunction baseFunction;

        /// <summary>
        /// Each read creates a new controller and transitioning and starts playing it, so reading
        /// it twice plays twice.
        /// </summary>
        public Task AsCompletionTask => new TransitioningController().AddTransitioning(new List<Transitioning>() { new ScaleTransitioning(target, baseFunction) }).Play();

        /// <summary>
        /// The transitioning itself, built anew on each read.
        /// </summary>
        public ScaleTransitioning AsComponent => new ScaleTransitioning(target, baseFunction);

        public ScaleTransitioningBuilder(GameObject target)
        {
            this.target = target;
            // Stays Linear unless WithEase picks another ease.
            this.baseFunction = EaseHelper.BaseFunction.Linear;
        }

        public ScaleTransitioningBuilder SetScale(Vector2 targetScale)
        {
            // Product of the scales of all the target's ancestors, e.g. a parent of 2 under a
            // grandparent of 0.5 gives 1.
            var startScale = Vector2.one;

            var node = target.Parent;
            while (node != null)
            {
                startScale.Set(startScale.x * node.xScale, startScale.y * node.yScale);
                node = node.Parent;
            }

            target.xScale = startScale.x;
            target.yScale = startScale.y;


            // Dividing the wanted scale by the ancestors' product leaves a local scale whose world
            // scale is the wanted one. For example, a wanted 3 under a product of 1.5 gives 2.
            startScale.Set(targetScale.x / startScale.x, targetScale.y / startScale.y);
            target.xScale = startScale.x;
            target.yScale = startScale.y;
            return this;
        }


        public ScaleTransitioningBuilder SetScaleFromTo(Vector2 fromScale, Vector2 toScale)
        {
            target.xScale = fromScale.x;
            target.yScale = fromScale.y;

            // The target ends up holding the ratio of the two scales, so going from 2 to 6 leaves
            // 3.
            target.xScale = toScale.x / fromScale.x;
            target.yScale = toScale.y / fromScale.y;

            return this;
        }


        public ScaleTransitioningBuilder WithEase(EaseHelper.BaseFunction baseFunction)
        {
            // Only transitionings built after this call use the new ease, because both properties
            // read the field at the time they are read.
            this.baseFunction = baseFunction;
            return this;
        }
    }
}
