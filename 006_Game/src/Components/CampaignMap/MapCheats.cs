/*
 * Debug commands that step forward or back through the campaign map's locations or jump to a
 * chosen one. Each command goes through DoWithCachedMap, which uses the lazily cached map when the
 * client is running and the cache already holds a value. Otherwise it waits for the CampaignState
 * observer, or uses the initial main state when the client is not running, and subscribes
 * ClearCache to the loading event. ClearCache replaces the lazy cache when a load starts, so the
 * next read fetches the map of the new state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Game;
using Game.DataTables;
using CampaignDataTable = Game.DataTables.CampaignDataTable;

namespace Game.Components.CampaignMap
{
    public static class MapCheats
    {
        /// <summary>
        /// The factory reads the map from the current CampaignState on the first access to Value.
        /// </summary>
        private static Lazy<Map> map = new Lazy<Map>(() => Client.GetGameState<CampaignState>().Map);

        /// <summary>
        /// Keyed by location id; null entries are skipped, a repeated id keeps the last entry,
        /// and the result is empty when the campaign table or its locations are missing.
        /// </summary>
        private static Dictionary<string, object> Locations
        {
            get
            {
                // This local dictionary hides the cached map field inside the getter.
                var map = new Dictionary<string, object>();

                var data = Find.First<CampaignDataTable>();
                if (data?.Locations != null)
                {
                    foreach (var location in data.Locations)
                    {
                        if (location != null)
                        {
                            map[location.Id] = location;
                        }
                    }
                }

                return map;
            }
        }

        [Debug("Map")]
        public static void SwitchToNextLocation()
        {
            DoWithCachedMap(map =>
                {
                    // The step is +1 here and -1 in the previous-location command.
                    map.ChangeLocationBy(1);
                }
            );
        }

        [Debug("Map")]
        public static void SwitchToPreviousLocation()
        {
            DoWithCachedMap(map =>
                {
                    map.ChangeLocationBy(-1);
                }
            );
        }

        [Debug("Map")]
        public static void SwitchToLocation([DebugMethodParam("Locations")] CampaignDataTable.LocationData location)
        {
            DoWithCachedMap(map =>
                {
                    map.NavigateToLocation(location);
                }
            );
        }

        private static void DoWithCachedMap(Action<Map> action)
        {
            if (Client.IsRunning(allowUnitTest: true) && map.IsValueCreated)
            {
                action(map.Value);
            }
            else
            {
                // When there is no observer, the action does not run.
                if (Client.IsRunning(allowUnitTest: true)) Client.GetObserver<CampaignState>()?.Await((CampaignState state) => action(state.Map), new GameState.Observer.Parameters() { Safe = false });
                else if (Client.Init.Main is Game.Components.CampaignMap.CampaignState) action((Client.Init.Main as Game.Components.CampaignMap.CampaignState).Map);

                // Removing the handler before adding it keeps at most one ClearCache subscription,
                // however often this branch runs.
                Client.LoadingEvent -= ClearCache;
                Client.LoadingEvent += ClearCache;
            }
        }

        private static void ClearCache(object sender, World.LoadingEventArgs args)
        {
            // Only a load start resets the cache; the end of a load leaves it alone.
            if (args.Start)
            {
                map = new Lazy<Map>(() => Client.GetGameState<CampaignState>().Map);
            }
        }
    }
}
