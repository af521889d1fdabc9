/*
 * Engine component that keeps references to event-related components; when the component starts,
 * only levelManager gets a value, set to the first LevelManager that Find returns.
 */
using Game.Components;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Game.Levels;
using Ixtarex.Aspects;
using Game.Tracking;
using Newtonsoft.Json.Linq;

using static Game.Tracking.GameTrackingComponent;
using Game.Online;

namespace Game.SocialEvents
{
    [FastAccess()]
    public class EventActivity : Ixtarex.Engine.Component
    {
        [FastAccess()]
        SEMComponent sem;
        LevelManager levelManager;
        EasyOnlineComponent easyOnline;
        public override void OnStart()
        {
            levelManager = Find.First<LevelManager>();
        }
    }
}
