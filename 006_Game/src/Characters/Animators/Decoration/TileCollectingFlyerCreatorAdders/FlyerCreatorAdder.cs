/*
 * Adds a TileCollectingFlyerCreator component. It holds the EventManager flyer parameters,
 * assigned through a write-only property into a private field.
 */
using System.Diagnostics;
using Ixtarex.Aspects;
using Game.Scripts.Events;
using Game.Scripts.TileActions.FlyerCreators;

namespace Game.Characters.Animators.Decoration.TileCollectingFlyerCreatorAdders
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/TileCollectingFlyerCreatorAdder/FlyerParametered")]
    public class FlyerCreatorAdder : ComponentAdder<TileCollectingFlyerCreator>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventManager.FlyerParameters flyerParameters;
        public EventManager.FlyerParameters FlyerParameters { set => value.GetFast(ref flyerParameters); }
    }
}
