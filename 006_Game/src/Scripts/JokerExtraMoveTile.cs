/*
 * Registers a JokerTile subclass with no members as "Scripts/JokerExtraMoveTile".
 */
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;

namespace Game.Scripts
{
    [Component("Scripts/JokerExtraMoveTile", false)]
    public class JokerExtraMoveTile : JokerTile
    {
    }
}
