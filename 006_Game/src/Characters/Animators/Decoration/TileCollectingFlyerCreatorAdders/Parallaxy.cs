/*
 * Extends FlyerCreatorAdder with a ParallaxVector2 setting, assigned through a write-only
 * property. It keeps the parent's flyer parameters but registers under its own component path.
 */
using System.Diagnostics;
using Ixtarex.Aspects;
using Game.Scripts.TileActions;

namespace Game.Characters.Animators.Decoration.TileCollectingFlyerCreatorAdders
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/TileCollectingFlyerCreatorAdder/Parallaxy")]
    public class Parallaxy : FlyerCreatorAdder
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ParallaxVector2 parallaxVector2;
        public ParallaxVector2 ParallaxVector2 { set => value.GetFast(ref parallaxVector2); }
    }
}
