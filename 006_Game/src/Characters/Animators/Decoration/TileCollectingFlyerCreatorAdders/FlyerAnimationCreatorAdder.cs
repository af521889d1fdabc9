/*
 * Adds a TileCollectingFlyerAnimationCreator component. It holds three settings: the flyer
 * parameters, a flag saying whether the end world position is relative, and a container
 * referencing a VFX modifier for the flyer. Each setting is assigned through a write-only property
 * backed by a private field that the debugger does not show.
 */
using System.Diagnostics;
using Ixtarex.Aspects;
using Game.Animation.FlyerAnimator;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.TileActions.FlyerCreators;
using Game.Scripts.VfxModifier;

namespace Game.Characters.Animators.Decoration.TileCollectingFlyerCreatorAdders
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/TileCollectingFlyerCreatorAdder/FlyerAnimationCreatorAdder")]
    public class FlyerAnimationCreatorAdder : ComponentAdder<TileCollectingFlyerAnimationCreator>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FlyerParameters flyerParameters;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isEndWorldPositionRelative;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ReferenceContainer<IVfxModifier> flyerModifier;

        public FlyerParameters FlyerParameters { set { value.GetFast(ref flyerParameters); } }
        public bool IsEndWorldPositionRelative { set { value.GetFast(ref isEndWorldPositionRelative); } }
        public ReferenceContainer<IVfxModifier> FlyerModifier { set { value.GetFast(ref flyerModifier); } }
    }
}
