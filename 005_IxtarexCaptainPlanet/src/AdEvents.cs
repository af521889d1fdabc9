/*
 * Declares the public AdEvents class within the Ixtarex.CaptainPlanet namespace.
 */
using Newtonsoft.Json.Linq;

namespace Ixtarex.CaptainPlanet
{
	public class AdEvents
	{
	}
}
