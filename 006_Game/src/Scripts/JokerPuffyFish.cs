/*
 * Registers a JokerTile subclass with no members as "Scripts/JokerPuffyFish".
 */
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts
{
    [Component("Scripts/JokerPuffyFish", false)]
    public class JokerPuffyFish : JokerTile
    {
    }
}
