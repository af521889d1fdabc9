/*
 * Component that holds tuning values for booster timing, scaling, effect templates and render
 * layers. Every property has a private getter, so other code can assign these values but cannot
 * read them back. Nothing in this class reads them either.
 */
using System.Diagnostics.CodeAnalysis;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Components
{
    public class BoosterSettings : Component
    {
        public int BoosterMoveDelayMS { private get; set; }

        public float BoosterToTileTime { private get; set; }

        public float BoosterToTopSceneTime { private get; set; }

        public float EventBoosterTime { private get; set; }

        public int EventBoosterDelayMS { private get; set; }

        public float BoosterFromButtonY { private get; set; }

        public float BoosterFromButtonTimeMS { private get; set; }

        public float ControlDistance { private get; set; }

        public float InitialPrelevelBoosterScale { private get; set; }

        public float InitialEventBoosterScale { private get; set; }

        public string VFXShowTemplate { private get; set; }

        public string VFXArriveTemplate { private get; set; }

        public string VFXTrailTemplate { private get; set; }

        /// <summary>
        /// Uses the engine's Time type, unlike the plain integer and float delays around it.
        /// </summary>
        public Time MaxSpawnWaitingTime { private get; set; }

        /// <summary>
        /// EventBoosterDuringTutorialGeneratorModifier overwrites this value at runtime from its
        /// own configured delay.
        /// </summary>
        public int EventTriggerDelayMS { private get; set; }

        public int PrelevelGenerationDelayMS { private get; set; }

        public float DistanceDivider { private get; set; }

        public int WaitBeforeFadeOutMS { private get; set; }

        public int MerlinAnimWaitTimeMS { private get; set; }

        /// <summary>
        /// The three render-layer settings are kept as raw strings and are not parsed here.
        /// </summary>
        public string BoosterRenderLayers { private get; set; }

        public string EventBoosterRenderLayers { private get; set; }

        public string EventCharacterRenderLayers { private get; set; }

        /// <summary>
        /// Only a flag with a default of false; this class does not read it.
        /// </summary>
        public bool IsEventDarkeningEnabled { private get; set; }
    }
}
