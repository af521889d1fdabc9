/*
 * Holds game-wide settings on one component: game and profile names, a client id, frame-rate and
 * physics limits, and render and headless options. Values arrive through the property setters or
 * through SetFastValue, which turns an integer token into one setter call using an exact cast. The
 * static constructor builds a table that pairs each token with its property name. The client id is
 * a single colon-joined string, and five write-only part setters each rewrite one slot of it
 * through SetClientIDPart. GameOptionPerformanceProfileComponent also writes this component's
 * public writable properties by name, so renaming one changes which option names it accepts.
 */
using Ixtarex.Templates;
using System;

namespace Ixtarex.Engine
{
    using Ixtarex.Aspects;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    
    [ComponentAttribute("Game Definition/Game Definition", true)]
    [KeepInHeadlessModeAttribute(true)]
    public class GameDefinitionComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Casts to value types unbox exactly. A boxed double sent to FramerateLimit, or a long
            // sent to SkipRenderFrames, throws InvalidCastException. A null sent to any float, int
            // or bool property throws NullReferenceException. Tokens that appear in the static map
            // but have no case here, such as Version or BundleId, are ignored.
            switch (token)
            {
                case -947872218: this.GameName = ((string)value); break;
                case -412502443: this.GameProfileSelector = ((string)value); break;
                // These five cases go through SetClientIDPart. They can arrive in any order,
                // because each one changes only its own slot and keeps the slots already set.
                case 1771457908: this.ClientID_PID = ((string)value); break;
                case 1771578810: this.ClientID_GGI = ((string)value); break;
                case 1828784183: this.ClientID_Version = ((string)value); break;
                case 1945889419: this.ClientID_Platform = ((string)value); break;
                case -1617107099: this.ClientID_Store = ((string)value); break;
                // This case replaces the whole joined id at once, including any slots set earlier
                // by the part setters.
                case -1500913612: this.ClientID = ((string)value); break;
                case -75655865: this.FramerateLimit = ((float)value); break;
                case 1378634051: this.EditorFramerateLimit = ((float)value); break;
                case -1520122370: this.LoadingFramerateLimit = ((float)value); break;
                case 1647713143: this.HeadlessFramerateLimit = ((float)value); break;
                case 1107845493: this.PhysicsFramerate = ((float)value); break;
                case 718010076: this.PhysicsMultithreaded = ((bool)value); break;
                case 267135247: this.PhysicsMaxFramesPerUpdate = ((int)value); break;
                case -1871736762: this.SkipRenderFrames = ((int)value); break;
                case 1962605978: this.RenderThreadEnabled = ((bool)value); break;
                case 985235271: this.CastShadowDefaultValue = ((bool)value); break;
                case 965444551: this.UseObfuscatedFileSystem = ((bool)value); break;
                case -770660236: this.SplashScreenFilename = ((string)value); break;
                // The list reference is stored as given, not copied. Later changes made to that
                // list by whoever passed it in show through HeadlessLayersToExclude.
                case -1292959347: this.HeadlessLayersToExclude = ((System.Collections.Generic.List<string>)value); break;
                case 1139751203: this.HeadlessInhibitCollada = ((bool)value); break;
                case -2077904753: this.GlueConfig = ((string)value); break;
            }
        }
        
        private string gameName;
        
        private string gameProfileSelector;
        
        private readonly string version;
        
        private readonly string revision;
        
        /// <summary>
        /// Holds the joined client id. It is written only through the private ClientID setter,
        /// which SetClientIDPart and the ClientID fast-access token both use.
        /// </summary>
        private string clientID;
        
        private readonly string bundleId;
        
        private readonly string gameCode;
        
        private readonly string dlcSlot;
        
        private readonly string previousDlcSlot;
        
        /// <summary>
        /// The frame-rate and physics fields below are plain stores. Nothing here clamps them, so
        /// zero or negative values are kept as given.
        /// </summary>
        private float framerateLimit;
        
        private float editorFramerateLimit;
        
        private float loadingFramerateLimit;
        
        private float headlessFramerateLimit;
        
        private float physicsFramerate;
        
        private bool physicsMultithreaded;
        
        private int physicsMaxFramesPerUpdate;
        
        private int skipRenderFrames;
        
        private bool renderThreadEnabled;
        
        private bool castShadowDefaultValue;
        
        private string splashScreenFilename;
        
        private System.Collections.Generic.List<string> headlessLayersToExclude;
        
        private bool headlessInhibitCollada;
        
        private string glueConfig;
        
        /// <summary>
        /// A plain get and set over gameName. Because it is public and has a setter,
        /// ApplyPerformanceOption in GameOptionPerformanceProfileComponent can also write it by
        /// name.
        /// </summary>
        public string GameName
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.gameName;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.gameName = value;
            }
        }
        
        public string GameProfileSelector
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.gameProfileSelector;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.gameProfileSelector = value;
            }
        }
        
        /// <summary>
        /// Write-only: the value goes into slot 0 of the colon-joined ClientID. There is no getter,
        /// so read the part back by splitting ClientID on ':'.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string ClientID_PID
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.SetClientIDPart(0, value);
            }
        }
        
        /// <summary>
        /// Write-only: the value fills slot 1 of ClientID. All other slots keep their current text.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string ClientID_GGI
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.SetClientIDPart(1, value);
            }
        }
        
        /// <summary>
        /// Write-only: the value fills slot 2 of ClientID. If the id has fewer slots, empty ones
        /// are added before it.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string ClientID_Version
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.SetClientIDPart(2, value);
            }
        }
        
        /// <summary>
        /// Write-only: the value fills slot 3 of ClientID. The slots before and after it are kept
        /// unchanged.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string ClientID_Platform
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.SetClientIDPart(3, value);
            }
        }
        
        /// <summary>
        /// Write-only: the value fills slot 4, the last slot. For example, with ClientID "a:b",
        /// setting "store" pads two empty slots and gives "a:b:::store".
        /// </summary>
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string ClientID_Store
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.SetClientIDPart(4, value);
            }
        }
        
        /// <summary>
        /// Get-only. ApplyPerformanceOption returns false for it because CanWrite is false, and
        /// SetFastValue has no case for its token.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string Version
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get;
        }
        
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string Revision
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get;
        }
        
        /// <summary>
        /// Public to read but private to write. Outside code sees the joined id and changes it only
        /// through the ClientID_* setters or the ClientID fast-access token.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string ClientID
        {
            get { return this.clientID; }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            private set
            {
                this.clientID = value;
            }
        }
        
        /// <summary>
        /// Like Version, this property and GameCode, DlcSlot and PreviousDlcSlot have getters only.
        /// None of them has a fast-access case.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string BundleId
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get;
        }
        
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string GameCode
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get;
        }
        
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string DlcSlot
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get;
        }
        
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string PreviousDlcSlot
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get;
        }
        
        /// <summary>
        /// The four frame-rate limits are separate floats, and setting one leaves the other three
        /// unchanged. Nothing in this class chooses which one applies at a given time.
        /// </summary>
        public float FramerateLimit
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.framerateLimit;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.framerateLimit = value;
            }
        }
        
        public float EditorFramerateLimit
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.editorFramerateLimit;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.editorFramerateLimit = value;
            }
        }
        
        public float LoadingFramerateLimit
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.loadingFramerateLimit;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.loadingFramerateLimit = value;
            }
        }
        
        public float HeadlessFramerateLimit
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.headlessFramerateLimit;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.headlessFramerateLimit = value;
            }
        }
        
        /// <summary>
        /// Stored as given. A string written through ApplyPerformanceOption is converted with
        /// invariant culture, so "60" becomes 60f.
        /// </summary>
        public float PhysicsFramerate
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.physicsFramerate;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.physicsFramerate = value;
            }
        }
        
        public bool PhysicsMultithreaded
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.physicsMultithreaded;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.physicsMultithreaded = value;
            }
        }
        
        /// <summary>
        /// An int count stored as given. A string written through ApplyPerformanceOption is
        /// converted by Convert.ChangeType, so "4" becomes 4, while "4.5" throws FormatException.
        /// </summary>
        public int PhysicsMaxFramesPerUpdate
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.physicsMaxFramesPerUpdate;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.physicsMaxFramesPerUpdate = value;
            }
        }
        
        public int SkipRenderFrames
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.skipRenderFrames;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.skipRenderFrames = value;
            }
        }
        
        public bool RenderThreadEnabled
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.renderThreadEnabled;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.renderThreadEnabled = value;
            }
        }
        
        public bool CastShadowDefaultValue
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.castShadowDefaultValue;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.castShadowDefaultValue = value;
            }
        }
        
        public bool UseObfuscatedFileSystem
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        
        public string SplashScreenFilename
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.splashScreenFilename;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.splashScreenFilename = value;
            }
        }
        
        /// <summary>
        /// The getter hands out the stored list itself, so a caller that adds to it changes this
        /// component's state. The value is null until something sets it.
        /// </summary>
        public System.Collections.Generic.List<string> HeadlessLayersToExclude
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.headlessLayersToExclude;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.headlessLayersToExclude = value;
            }
        }
        
        public bool HeadlessInhibitCollada
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return this.headlessInhibitCollada;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                this.headlessInhibitCollada = value;
            }
        }
        
        /// <summary>
        /// Internal with a private setter. ApplyPerformanceOption looks only at public properties,
        /// so it cannot reach this one. In this class it is written only through the GlueConfig
        /// fast-access token.
        /// </summary>
        internal string GlueConfig
        {
            get { return this.glueConfig; }
            [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
            private set
            {
                this.glueConfig = value;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        static GameDefinitionComponent()
        {
            // Pairs every property token with its name, including the get-only properties that
            // SetFastValue does not handle. Several entries map to a value that differs from the
            // key token; for example GameName has key -947872218 and value 5937839. Code that
            // reads the values must not assume they equal the tokens.
            __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(0, new Ixtarex.Aspects.FastTokenKeyEqualityComparer());

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(-947872218, "GameName"), 5937839);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(-412502443, "GameProfileSelector"), 256406516);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1771457908, "ClientID_PID"), 18072802);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1771578810, "ClientID_GGI"), 18193068);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1828784183, "ClientID_Version"), 71926846);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1945889419, "ClientID_Platform"), 188041366);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(-1617107099, "ClientID_Store"), 42424217);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1953279598, "Version"), 1953279598);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(79760128, "Revision"), 79760128);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(-1500913612, "ClientID"), 118254308);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(368443913, "BundleId"), 368443913);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(438530163, "GameCode"), 438530163);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1321835800, "DlcSlot"), 1321835800);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(182225827, "PreviousDlcSlot"), 182225827);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(-75655865, "FramerateLimit"), 5971003);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1378634051, "EditorFramerateLimit"), 1378634051);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(-1520122370, "LoadingFramerateLimit"), 67491551);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1647713143, "HeadlessFramerateLimit"), 1647713143);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1107845493, "PhysicsFramerate"), 1107845493);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(718010076, "PhysicsMultithreaded"), 718010076);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(267135247, "PhysicsMaxFramesPerUpdate"), 267135247);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(-1871736762, "SkipRenderFrames"), 2184118);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1962605978, "RenderThreadEnabled"), 1962605978);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(985235271, "CastShadowDefaultValue"), 985235271);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(965444551, "UseObfuscatedFileSystem"), 965444551);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(-770660236, "SplashScreenFilename"), 106578356);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(-1292959347, "HeadlessLayersToExclude"), 233643061);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(1139751203, "HeadlessInhibitCollada"), 1139751203);

            __FastAccessMap.Add(new Ixtarex.Aspects.FastTokenKey(-2077904753, "GlueConfig"), 74192451);

        }
        
        /// <summary>
        /// All fields keep their defaults until setters or SetFastValue run: null strings and list,
        /// zero numbers and false flags.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        public GameDefinitionComponent()
        {
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SetClientIDPart(int id, string part)
        {
            // The client id is its parts in order, PID, GGI, version, platform and store, joined by
            // ':'; setting one part keeps the others.
            var parts = new System.Collections.Generic.List<string>((this.clientID ?? string.Empty).Split(':'));
            // Pads with empty slots until index id exists. For example, when clientID is null,
            // Split yields one empty string; setting slot 2 to "1.0" grows the list to three
            // entries and gives "::1.0".
            while (parts.Count <= id)
                parts.Add(string.Empty);
            // A null part becomes an empty slot. A part that itself contains ':' is kept as given,
            // so the next split reads it as more than one slot.
            parts[id] = part ?? string.Empty;
            // Uses the private setter, so the whole id is rebuilt on each call. For example,
            // setting the PID to "abc" on "::1.0" gives "abc::1.0".
            this.ClientID = string.Join(":", parts);
        }
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
