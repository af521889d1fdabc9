/*
 * Holds shared names and values: cheat-menu group names, level tuning values, shader property
 * names, asset paths, a tracking placeholder and flyer-path grid sizes. It also declares an
 * interface for objects that pause and resume. Nested static classes group related names, so
 * callers write Constants.Tags.LevelEdge or Constants.Paths.LevelMaterialShape. Paths are relative
 * and use forward slashes.
 */
using System.Diagnostics;
using Game.DataTables;

namespace Game
{
    /// <summary>
    /// Group names for cheat-menu entries; each value is the same text as its constant's name.
    /// </summary>
    public static class CheatMenuGroup
    {
        public const string ABTest         = "ABTest";
        public const string Debug          = "Debug";
        public const string DailyReward    = "DailyReward";
        public const string Diagnostics    = "Diagnostics";
        public const string Economy        = "Economy";
        public const string Events         = "Events";
        public const string Inventory      = "Inventory";
        public const string Level          = "Level";
        public const string Map            = "Map";
        public const string Narrative      = "Narrative";
        public const string Tracking       = "Tracking";
        public const string Social         = "Social";
        public const string Online         = "Online";
        public const string DLC            = "DLC";
        public const string UI             = "UI";
        public const string Tutorial       = "Tutorial";
        public const string Quest          = "Quest";
        public const string Characters     = "Characters";
        public const string Popup          = "Popup";
    }

    public static class Constants
    {
#region Level
        /// <summary>
        /// As const values, these are copied into each caller when it compiles, so changing one
        /// means rebuilding the callers.
        /// </summary>
        public const float defaultTileRadius                            = 3.75f;
        public const float uiScale                                      = 1.44f;
        public const int minClusterSize                                 = 2;
        public const int failsafeMinClusters                            = 1;
        public const int spawnAreaCount                                 = 3;
#endregion

#region Shader properties naming
        /// <summary>
        /// These are names looked up on shaders, so they must match the shader's own spelling
        /// exactly.
        /// </summary>
        public const string fadeToColorModifierName                     = "FadeToColor";
        public const string fadeColorParameterName                      = "FadeColour";
        public const string fadeRatioParameterName                      = "FadeRatio";
#endregion

#region Material
        public const string materialObjectName                          = "Materials";
#endregion

#region Sounds
        /// <summary>
        /// Sound names sit in a nested class and are read as Constants.Sounds.PopupSound.
        /// </summary>
        public static class Sounds
        {
            public const string PopupSound                              = "Popup";
        }
#endregion

#region References
        public const string kReferencesCategory                         = "References";
#endregion

#region Tags
        public static class Tags
        {
            /// <summary>
            /// The tag of the level's edge objects and their colliders.
            /// </summary>
            public const string LevelEdge                               = "LevelEdge";
        }
#endregion

#region Paths
        /// <summary>
        /// The materials and textures of the generated level shapes and edges.
        /// </summary>
        public static class Paths
        {
            /// <summary>
            /// The three material paths are const, while the two texture paths are static readonly.
            /// The texture paths are read at run time, but the const paths are fixed into callers
            /// when they compile.
            /// </summary>
            public const string LevelMaterialShapeEdge                  = "Level/Materials/LevelShapeEdge.bdae";
            public const string LevelMaterialShape                      = "Level/Materials/LevelShape.bdae";
            public const string LevelMaterialStencilShape               = "Level/Materials/LevelStencilShape.bdae";
            public static readonly string LevelTextureEdge              = "Level/Textures/LevelEdge.png";
            public static readonly string LevelTextureBackground        = "Level/Textures/LevelBackground.png";
        }
#endregion

#region Tracking
        /// <summary>
        /// What a tracking record's int field reports until it is set, so that it differs from a real zero.
        /// </summary>
        public const int UnknownTrackingValue                           = -1;
#endregion

#region Flyer paths
        /// <summary>
        /// The cell size of the noise lattice the flyer paths bend along, per axis. No path data
        /// came with the code: one unit a cell.
        /// </summary>
        public const float GridX                                        = 1f;
        public const float GridY                                        = 1f;
        public const float GridZ                                        = 1f;
#endregion
    }

    /// <summary>
    /// Adds Pause and Resume methods to IPausable, and implementers must supply both.
    /// </summary>
    public interface ICustomPausable : IPausable
    {
        void Pause();
        void Resume();
    }
}
