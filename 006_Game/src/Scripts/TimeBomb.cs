/*
 * Component with private fields for an animation activator, a tile collection condition and a
 * target tag. Its start only calls the base start, while its stop and the collection-animation
 * handler do nothing.
 */
namespace Game.Scripts
{
    using System.Runtime.CompilerServices;
    using Game.Scripts.Conditions;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;

    public class TimeBomb : Component
    {
        private AnimationActivator animationActivator;
        private TileCollectionCondition condition;
        private string targetTag;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTileCollectionAnimationComplete(string tileTag)
        {
        }
    }
}
