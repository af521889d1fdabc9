/*
 * Declares the public NativeCaptainPlanetDll class within the Ixtarex.CaptainPlanet namespace.
 */
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;

namespace Ixtarex.CaptainPlanet
{
public class NativeCaptainPlanetDll
{
}
}
