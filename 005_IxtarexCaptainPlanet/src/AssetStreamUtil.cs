/*
 * Declares the internal AssetStreamUtil class, visible only inside its own assembly.
 */
using Ixtarex.CaptainPlanet;

namespace Ixtarex.CaptainPlanet
{
internal class AssetStreamUtil{
}
}
