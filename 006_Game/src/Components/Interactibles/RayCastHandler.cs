/*
 * Declares RayCastHandler as a component in the interactibles namespace, with no members.
 */
using Game.Components.CampaignMap;
using Game.Components.CampaignMap.Locations;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Components.Interactibles
{
	public class RayCastHandler : Component
    {
    }
}
