using static Game.Components.CampaignMap.Map;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;

namespace Game.Components.Interactibles
{
    /// <summary>
    /// The editor picks NavigateTo from the keys of LocationValues through the Choice attribute.
    /// </summary>
    [Component("Components/Interactibles/Navigational")]
    public class Navigational : Component, ITappable
    {
        /// <summary>
        /// Tag used to know for onTouch where to navigate to 
        /// </summary>
        [Choice("LocationValues")]
        public Locations NavigateTo { get; set; }

        public Dictionary<string, Locations> LocationValues {
            get {return default;}
        }

        public override void OnStart() {
        }

        /// <summary>
        /// Moves the map to the campaign's previous or next location.
        /// </summary>
        public void Tap() {
            Find.First<CampaignMap.Map>()?.ChangeLocationBy(NavigateTo == Locations.Next ? 1 : -1);
        }
    }
}
