/*
 * Registers a JokerTile subclass with no members of its own under "Scripts/JokerColorContainer".
 */
using Game.Scripts.BoardElements;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game.Scripts
{
    [Component("Scripts/JokerColorContainer", false)]
    public class JokerColorContainer : JokerTile
    {
    }
}
