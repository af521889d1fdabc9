/*
 * Bundles position, rotation and scale builders for one game object, so their transitionings can
 * be taken together or played at once.
 */
using Game.Transitions;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Game.Transitions.Builder
{
    public class TransformTransitioningBuilder : ITransformTransitioningBuilder
    {
        private readonly GameObject target;
        private readonly PositionTransitioningBuilder positionBuilder;
        private readonly RotationTransitioningBuilder rotationBuilder;
        private readonly ScaleTransitioningBuilder scaleBuilder;


        /// <summary>
        /// Each read builds three new transitionings through the builders' AsComponent properties.
        /// </summary>
        public TransformTransitioningBuilderResult AsComponents => new TransformTransitioningBuilderResult(positionBuilder.AsComponent, rotationBuilder.AsComponent, scaleBuilder.AsComponent);
        /// <summary>
        /// Builds fresh transitionings from all three builders and plays them in one controller, so
        /// each read starts a new run.
        /// </summary>
        public Task AsCompletionTask => new TransitioningController().AddTransitioning(new List<Transitioning>() { positionBuilder.AsComponent, rotationBuilder.AsComponent, scaleBuilder.AsComponent }).Play();

        /// <summary>
        /// Both reference modes default to Local and only reach the position and rotation builders;
        /// the scale builder takes none.
        /// </summary>
        public TransformTransitioningBuilder(GameObject target, ReferenceMode positionReferenceMode = ReferenceMode.Local, ReferenceMode rotationReferenceMode = ReferenceMode.Local)
        {
            this.target = target;
            this.positionBuilder = new PositionTransitioningBuilder(target, positionReferenceMode);
            this.rotationBuilder = new RotationTransitioningBuilder(target, rotationReferenceMode);
            this.scaleBuilder = new ScaleTransitioningBuilder(target);
        }
    }

    public class TransformTransitioningBuilderResult
    {
        public TransformTransitioningBuilderResult(PositionTransitioning positionTransitioning, RotationTransitioning rotationTransitioning, ScaleTransitioning scaleTransitioning)
        {
        }
    }
}
