/*
 * Keeps the map's regions, the grayout eraser and the grayscale post-process in one shared enabled
 * state. On start, when the client is running, MapDarkening stores the campaign map and starts a
 * MapDarkeningObserver whose OnUpdate leads to OnCheatChanged. MapDarkeningCheat is a static
 * three-state debug switch that raises OnChanged only when its value changes. The observer
 * forwards cheat changes every time, but forwards map-created and game-started events only while
 * the cheat is Default. OnCheatChanged then follows the map's MapSeamEnabled or forces the chosen
 * value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Game;
using Game.Grayout;
using Game.Components.PostProcess;
using Game.Scripts.Events;
using Game.Tracking;

namespace Game.Components.CampaignMap
{
    [Component("Components/Campaign map/Map Darkening", false)]
    public class MapDarkening : Component, IFastAccess
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)][FastStorable("Grayout Eraser", Inheritance = FastStorableAttribute.InheritanceType.IgnoreForWorldAndSelfIfNotSet)] GrayoutEraser grayoutEraser;
        [Field("Grayout Grayscale", FromComponent = "Game.Components.PostProcess.GrayoutGrayscale")] GrayoutGrayscale grayoutGrayscale;

        [FastStorable("Grayout Eraser")]
        public GrayoutEraser GrayoutEraser
        {
            private get => grayoutEraser;
            // Setting the same eraser again does nothing; a new eraser gets the current map state
            // applied right away.
            set
            {
                if (grayoutEraser == value) return;
                grayoutEraser = value;
                UpdateEnabled();
            }
        }

        Map map;
        MapDarkeningObserver observer;

        /// <summary>
        /// True when either the eraser or the grayscale effect is enabled.
        /// </summary>
        bool IsEnabled => GrayoutEraser.Enabled || grayoutGrayscale.Enabled;

        public override void OnStart()
        {
            if (Client.IsRunning(allowUnitTest: true))
            {
                NotEnoughDefinedFieldsValidity<MapDarkening>(this, GrayoutEraser, grayoutGrayscale);

                map = Client.GetGameState<CampaignState>().Map;
                observer = new MapDarkeningObserver();
                // The handler is attached before Start, because Start can forward an update at
                // once when the game has already started.
                observer.OnUpdate += OnCheatChanged;
                observer.Start();
            }
        }

        public override void OnStop()
        {
            if (Client.IsRunning(allowUnitTest: true))
            {
                // The observer is null when the client was not running at start.
                observer?.Stop();
            }
        }

        void UpdateEnabled()
        {
            // Does nothing until OnStart has stored the map.
            if (!map) return;
            bool value = map.MapSeamEnabled;
            SetEnabled(value);
        }

        void SetEnabled(bool value)
        {
            SetLocationsEnabled(value);
            SetGrayoutEraserEnabled(value);
            SetGrayoutGrayscaleEnabled(value);
        }

        void OnCheatChanged()
        {
            // Default follows the map; On or Off forces every part to that value.
            if (MapDarkeningCheat.IsDefault) UpdateEnabled();
            else SetEnabled(MapDarkeningCheat.IsOn);
        }

        void SetLocationsEnabled(bool value)
        {
            map.SetRegionsEnabled(value);
        }

        void SetGrayoutEraserEnabled(bool value)
        {
            // Skips an eraser that is not set, so the other parts still get the value.
            if (!grayoutEraser) return;
            grayoutEraser.Enabled = value;
        }

        void SetGrayoutGrayscaleEnabled(bool value)
        {
            if (!grayoutGrayscale) return;
            grayoutGrayscale.Enabled = value;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                // Goes through the property, so the same-value check and UpdateEnabled run for
                // stored values as well.
                case 134622191: GrayoutEraser = (GrayoutEraser)value; break;
            }
        }
        static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }

    public static class MapDarkeningCheat
    {
        public enum State
        {
            Default,
            On,
            Off
        }

        public static Action OnChanged;

        /// <summary>
        /// Starts at Default, so the darkening follows the map until a debug value is chosen.
        /// </summary>
        static State mapDarkening = State.Default;

        [Ixtarex.Engine.UI.Diagnostics.Debug("Debug")]
        public static State MapDarkening
        {
            set
            {
                if (mapDarkening == value) return;
                mapDarkening = value;
                OnChanged?.Invoke();
            }
        }

        public static bool IsDefault => mapDarkening == State.Default;
        public static bool IsOn => mapDarkening == State.On;
    }

    public class MapDarkeningObserver
    {
        public Action OnUpdate;

        /// <summary>
        /// Both services are looked up once, when the observer is constructed.
        /// </summary>
        EventManager eventManager = Client.GetComponent<EventManager>();

        GameTrackingComponent gameTracker = Client.GetComponent<GameTrackingComponent>(Client.MainObject);

        public void Start()
        {
            eventManager.StartListening(EventManager.Category.Map, EventManager.Map.MapCack, OnGameStarted);
            Map.OnMapCreatedEvent += OnMapCreated;
            // When the game is already started, the update that event would bring is forwarded at
            // once.
            if (gameTracker?.IsStarted == true)
            {
                OnGameStarted();
            }

            MapDarkeningCheat.OnChanged += TriggerUpdate;
        }

        public void Stop()
        {
            // Undoes each subscription that Start made.
            eventManager.StopListening(EventManager.Category.Map, EventManager.Map.MapCack, OnGameStarted);
            Map.OnMapCreatedEvent -= OnMapCreated;
            MapDarkeningCheat.OnChanged -= TriggerUpdate;
        }

        void SetEnabled(bool value)
        {
            // The value is not passed on; the receiver reads MapSeamEnabled again or applies the
            // cheat value.
            if (MapDarkeningCheat.IsDefault) OnUpdate?.Invoke();
        }

        void OnMapCreated(Map map)
        {
            if (map.MapSeamEnabled)
            {
                SetEnabled(true);
            }
            else
            {
                SetEnabled(false);
            }
        }

        void OnGameStarted() => SetEnabled(false);

        /// <summary>
        /// Forwarded whatever the cheat state is, so switching back to Default also makes the
        /// receiver follow the map again.
        /// </summary>
        void TriggerUpdate() => OnUpdate?.Invoke();
    }
}
