using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components;
using static Game.Scripts.GameLogic;
using Game.Scripts;
using static Ixtarex.Util.Logger;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Game.Tracking
{
    public class GameTrackingComponent : Component
    {
        /// <summary>
        /// Request handler whose payload is a JSON object, assigned through JSonData.
        /// </summary>
        public class TrackingRequestHandler : RequestHandler
        {
            public JObject JSonData { [MethodImpl( MethodImplOptions.NoInlining )] set{} }
        }
    }
}
