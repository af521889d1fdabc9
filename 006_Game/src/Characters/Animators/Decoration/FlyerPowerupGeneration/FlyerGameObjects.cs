/*
 * Holds the objects tracked for one flyer slot: the flyer, the tile it places and the tile it
 * replaces.
 */
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration.FlyerPowerupGeneration
{
    public struct FlyerGameObjects
    {
        public GameObject Flyer { set; internal get; }
        public GameObject TileToPlace { set; internal get; }
        public GameObject TileToReplace { set; internal get; }
    }
}
