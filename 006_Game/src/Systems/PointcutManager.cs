/*
 * Forwards every pointcut the game fires to CaptainPlanet's CRM for as long as the system lives.
 * OnCreate adds the handler, OnDestroy removes it, and OnUpdate does nothing.
 */
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace Game.Systems
{
    public class PointcutManager : ISystem
    {
        public static bool IsFirstLaunch;

        #region ISystem implementation

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ISystem.OnCreate()
        {
            Pointcut.OnPointcutTriggered += OnPointcutTriggered;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ISystem.OnUpdate(double dt)
        {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ISystem.OnDestroy()
        {
            // Removing the same handler stops forwarding once the system is destroyed; otherwise
            // the instance would stay subscribed.
            Pointcut.OnPointcutTriggered -= OnPointcutTriggered;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPointcutTriggered(string location, JObject data)
        {
            // The CRM hears each pointcut the game fires, while the online services are there.
            CaptainPlanet.Instance?.CRM_TriggerPointcut(location, data);
        }
        #endregion
    }
}
