/*
 * Holds a helper for event panels whose private property takes the running events of the first
 * SEMComponent found and exposes them as IShowableEventContent.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Game;
using Game.Components;
using Game.Components.CampaignMap;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Game.SocialEvents;
using Game.Scripts.Events;

namespace UserInterface.Screens
{
    public class EventPanelCreator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EventPanelCreator()
        {
        }

        private System.Collections.Generic.IEnumerable<IShowableEventContent> GetRunningShowableEvents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Cast is lazy: an event that does not implement IShowableEventContent throws only
                // when the sequence is enumerated.
                var wholeList = Find.First<SEMComponent>().RunningEvents;
                return wholeList
                    .Cast<IShowableEventContent>();
            }
        }
    }
}
