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

        public void Tap() {
        }
    }
}
