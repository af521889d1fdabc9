namespace Ixtarex.Engine
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Ixtarex.Aspects;
    using Ixtarex.Sequences;
    using Ixtarex.Templates;
    using Ixtarex.Util;
    using Newtonsoft.Json;
    using FFA = Ixtarex.Aspects.FastTokenKey;
    /// <summary>Track class</summary>
    public class Track
    {
        // Refers to the ActorGroup of the Cinematic that owns this track.
        ActorGroup actorGroup;
        // Stores the keyframes list.
        List<global::Ixtarex.Engine.Keyframe> keyframes;
        // Stores the property reference.
        PropertyReference property;
        // Stores the sub-property reference.
        PropertyReference subProperty;
        // Stores the property priority value.
        int priority;
        // Property name.
        public string PropertyPath;
        // Property name (methods)
        public string SubPropertyPath;
        /// <summary>
        /// Animation clip current keyframe.
        /// This keyframe is being interpolated.
        /// </summary>
        public Keyframe CurrentKeyframe;
        // Cubic bezier curve.
        CubicBezier cubicBezier;
        /// <summary>ActorGroup type setter</summary>
        public ActorGroup ActorGroup { get; protected set; }
        /// <summary>List of keyframes type setter.</summary>
        public List<Keyframe> Keyframes { get; protected set; }
        public PropertyReference Property { get; set; }
        public PropertyReference SubProperty { get; set; }
        public int Priority { get; set; }
        /// <summary>
        /// Constructor of the Track.
        /// </summary>
        public Track()
        {
        }
        /// <summary>
        /// Constructor of the Track for the given actor group.
        /// </summary>
        /// <param name="actorGroup">The actor group that owns the track.</param>
        public Track(ActorGroup actorGroup)
        {
        }
        /// <summary>Full play keyframe method</summary>
        public void Play(float time)
        {
        }
        /// <summary>Interpolation only keyframes play.</summary>
        public void PlayInterpolateOnly(float time)
        {
        }
        /// <summary>Call non-interpolation method play only for the non-interpolate keyframe types.</summary>
        public void PlayNonInterpolateOnly(float time)
        {
        }
        /// <summary>Call non-interpolation method play only for the non-interpolate keyframe types.</summary>
        void PlayNonInterpolableAt(float time)
        {
        }
        /// <summary>Public virtual method for insert a keyframe.</summary>
        /// <param name="kf">The keyframe to insert.</param>
        /// <param name="time">The time of the keyframe.</param>
        /// <param name="fixFirstKey">(default false)</param>
        public virtual void InsertKeyframe(Keyframe kf, float time, bool fixFirstKey = false)
        {
        }
    }
    /// <summary>
    /// This component play animations from a sampled data.
    /// </summary>
    [Scriptable]
    [Component("Animation/Animation", false)]
    public class AnimationComponent : Component, IFastAccess
    {
        #region Fields
        private bool started = false;
        private float timeSpeed = 0.0f;
        private List<AnimationTrack> tracks = null;
        #region TokenField
        /// <summary>
        /// This map is static, so every AnimationComponent instance shares one dictionary. It keys
        /// on FFA, the alias for FastTokenKey declared in the usings.
        /// </summary>
        private static Dictionary<FFA, int> __FastAccessMap;
        #endregion
        #endregion Fields
        #region Constructor
        /// <summary>
        /// Class constructor.
        /// </summary>
        public AnimationComponent()
        {
        }
        #endregion Constructor
        #region Methods
        /// <summary>
        /// Start time method.
        /// </summary>
        [Verb(ShowInContext = false)]
        public void Start()
        {
        }
        /// <summary>
        /// Stop time method.
        /// </summary>
        [Verb(ShowInContext = false)]
        public void Stop()
        {
        }
        /// <summary>
        /// Ixtarex.Engine.Component: Called before the first update of this component.
        /// </summary>
        public override void OnStart()
        {
        }
        /// <summary>
        /// Ixtarex.Engine.Component: Called when this component is detached from the game object.
        /// </summary>
        public override void OnStop()
        {
        }
        /// <summary>
        /// Ixtarex.Engine.Component: Called at each editor update iteration while this component is attached to an
        /// active game object.
        /// </summary>
        public override void OnEditorUpdate()
        {
        }
        /// <summary>
        /// Ixtarex.Engine.Component: Called at each update iteration While this component is attached to an active
        /// game object.
        /// </summary>
        public override void OnUpdate()
        {
        }
        /// <summary>
        /// Update traks method.
        /// </summary>
        /// <param name="time">Current time.</param>
        void UpdateTracks(Ixtarex.Engine.Time time)
        {
        }
        /// <summary>
        /// Called from editor for adding keyframes from scene editing.
        /// </summary>
        public void AddAutoKey()
        {
        }
        #endregion Methods
        #region Properties
        /// <summary>
        /// Track time property.
        /// </summary>
        [TemplateIgnore(true)]
        public Ixtarex.Engine.Time Time { get; set; }
        /// <summary>
        /// Animation time speed parameter.
        /// </summary>
        public float TimeSpeed { get; set; }
        [AllowNull(false)]
        public List<AnimationTrack> Tracks { get; set; }
        /// <summary>
        /// The clips by name; one clip may stand under several names.
        /// </summary>
        [TemplateIgnore(true)]
        public Dictionary<string, AnimationTrack> Animations { get; } = new Dictionary<string, AnimationTrack>();
        #endregion Properties
        /// <summary>
        /// Whether a clip stands under the name.
        /// </summary>
        public bool ContainsClip(string name)
        {
            return Animations.ContainsKey(name);
        }
        /// <summary>
        /// Registers the clip under the name, in place of any clip of that name.
        /// </summary>
        public void CreateClip(string name, AnimationTrack clip)
        {
            Animations[name] = clip;
        }
        /// <summary>
        /// Stops the component's animation, whatever clip plays.
        /// </summary>
        public void StopAll()
        {
            Stop();
        }
        #region FastAccess
        /// <summary>
        /// Ixtarex.Aspects.IFastAccess: Sets the fast value using the a map
        /// Generated from Token-Nodes mapping file.
        /// </summary>
        /// <param name="token">Token to use.</param>
        /// <param name="level">Level of path depth, for an animation component of level 0 should be 0.</param>
        /// <param name="value">Value to set.</param>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion FastAccess
    }
    /// <summary>Track class</summary>
    public class AnimationTrack
    {
        Curve curve;
        /// <summary>
        /// Backing delegate for the Ended event. It stays null until a handler is attached, so any
        /// invocation needs a null check.
        /// </summary>
        Action<AnimationTrack> ended;
        float lastTime;
        IEnumerable<PropertyReference> properties;
        string propertyName;
        bool dirty;
        /// <summary>
        /// Class constructor for both cinematics and procedural animations.
        /// </summary>
        public AnimationTrack()
        {
        }
        /// <summary>
        /// Updates the timeline of the animation.
        /// This method is called only from the animation component.
        /// </summary>
        /// <param name="component">The animation component that owns the track.</param>
        /// <param name="time">Local time in the animation component.</param>
        public void Update(AnimationComponent component, Ixtarex.Engine.Time time)
        {
        }
        /// <summary>
        /// Parse the property name and load the correct property references.
        /// The properties updated are updated by the update method.
        /// </summary>
        /// <param name="component">The component where is the animation class managed.</param>
        void ParsePropertyName(AnimationComponent component)
        {
        }
        /// <summary>
        /// Adds a auto key to the curve.
        /// </summary>
        public void AddAutoKey(AnimationComponent component, Ixtarex.Engine.Time time)
        {
        }
        public string PropertyName { get; set; }
        /// <summary>
        /// Animation track loop question setter generated by tracks editor.
        /// </summary>
        public bool Loop { get; set; }
        /// <summary>
        /// Animation track curve type setter.
        /// </summary>
        public Curve Curve { get; set; }
        public Ixtarex.Engine.Range<float> Values { get; set; }
        /// <summary>
        /// The add and remove accessors forward to the private ended delegate. Adding to a null
        /// delegate yields just the new handler. Removing a handler that was never added leaves the
        /// list unchanged.
        /// </summary>
        public event Action<AnimationTrack> Ended { add { ended += value; } remove { ended -= value; } }
    }
    /// <summary>
    /// Edition of animations data from the cinematic editor of render component.
    /// </summary>
    [Component("Animation/Cinematic", false)]
    [Scriptable]
    public class CinematicComponent : Component, IFastAccess
    {
        #region Fields
        // Time property.
        float time = 0.0f;
        // Timeline clip time begin.
        float timeBegin = 0.0f;
        // Timeline clip time end.
        float timeEnd = 0.0f;
        // Is cinematic playing?
        bool isPlaying = false;
        /// <summary>
        /// Replay is an Action field that defaults to null. Invoking it directly while it is
        /// unassigned throws NullReferenceException.
        /// </summary>
        Action Replay;
        // The class that manage the reference clips and actor groups.
        Cinematic cinematic;
        #region Event Handlers
        // Event Handler for the playing event.
        EventHandler cinematicStart;
        // Playing end event handler.
        EventHandler cinematicStop;
        #endregion Event Handlers
        #region Private Methods Variables
        // The current clip variable. This class param is not saved to the scene file.
        string currentClip = null;
        // Show object trajectories flag.
        bool showTrajectories = false;
        // Loop animations
        bool loop = false;
        bool autoPlay = false;
#pragma warning disable 414
        /// <summary>
        /// The suppression of warning 414 is restored on the next line, so it covers only this
        /// field declaration.
        /// </summary>
        string data = "";
#pragma warning restore 414
        #endregion Private Methods Variables
        #region TokenField
        /// <summary>
        /// This map is static and private, so it is shared by all CinematicComponent instances but
        /// not visible to derived classes.
        /// </summary>
        private static Dictionary<FFA, int> __FastAccessMap;
        #endregion
        #region Properties
        /// <summary>
        /// IsPlaying is a get-only auto-property, so it can only be assigned in a constructor or
        /// initializer. It is separate storage from the isPlaying field.
        /// </summary>
        public bool IsPlaying { get; }
        [TemplateIgnore(true)]
        [Scriptable]
        public float Time { get; set; }
        [TemplateIgnore(true)]
        [Scriptable]
        public float TimeRatio { get; set; }
        #endregion Properties
        #region Custom Events
        /// <summary>
        /// Cinematic star event handler.
        /// </summary>
        public event EventHandler CinematicStart { add { cinematicStart += value; } remove { cinematicStart -= value; } }
        /// <summary>
        /// Cinematic stop event handler.
        /// </summary>
        public event EventHandler CinematicStop { add { cinematicStop += value; } remove { cinematicStop -= value; } }
        #endregion Custom Events
        /// <summary>
        /// Browsable(false) from System.ComponentModel hides Cinematic from property-grid editors.
        /// It stays public to code.
        /// </summary>
        [Browsable(false)]
        public Cinematic Cinematic { get; set; }
        #endregion Fields
        #region Template Setters
        /// <summary>
        /// Sets the begin time of the timeline clip handler.
        /// </summary>
        [TemplateIgnore(true)]
        public float TimeBegin { get; set; }
        /// <summary>
        /// Gets the end time of the timeline clip handler.
        /// </summary>
        [TemplateIgnore(true)]
        public float TimeEnd { get; set; }
        /// <summary>
        /// Animation clip name property setter.
        /// </summary>
        [TemplateIgnore(true)]
        public string CurrentClip { get; private set; }
        /// <summary>
        ///  Sets the show trajectories flag.
        /// </summary>
        [TemplateIgnore(true)]
        public bool ShowTrajectories { get; set; }
        public bool Loop { get; set; }
        public bool AutoPlay { get; set; }
        /// <summary>
        /// Cinematic data.
        /// </summary>
        [Browsable(false)]
        public string Data { get; set; }
        #endregion Template Setters
        /// <summary>
        /// Constructor for the class.
        /// </summary>
        public CinematicComponent()
        {
        }
        #region Methods
        /// <summary>
        /// Ixtarex.Engine.GameObject: Called when this component is created.
        /// </summary>
        protected override void OnCreate()
        {
        }
        void PostResolveSourceNode()
        {
        }
        /// <summary>
        /// Start time method.
        /// </summary>
        public override void OnStart()
        {
        }
        /// <summary>
        /// Ixtarex.Engine.Component: Called at each update iteration while this component is attached to an active
        /// game object.
        /// </summary>
        public override void OnUpdate()
        {
        }
        /// <summary>
        /// Ixtarex.Engine.Component: Called when this component is detached from the game object.
        /// </summary>
        public override void OnStop()
        {
        }
        /// <summary>
        /// Called from template action.
        /// </summary>
        /// <param name="clipName">null to play the selected clip.</param>
        [Scriptable]
        public void Play(string clipName = null)
        {
        }
        /// <summary>
        /// Begin play animation method.
        /// </summary>
        void BeginPlay()
        {
        }
        /// <summary>
        /// End play animation method.
        /// </summary>
        void EndPlay()
        {
        }
        /// <summary>
        /// Called from cinematic pause node.
        /// </summary>
        /// <param name="skipToEndOfClip">true to move the time to the end of the clip.</param>
        [Scriptable]
        public void Stop(bool skipToEndOfClip = false)
        {
        }
        /// <summary>
        /// Action Play used from Template Event nodes editor.
        /// </summary>
        /// <param name="time"> Play animation at time.</param>
        public void Play(float time)
        {
        }
        #endregion
        #region Fast Access
        /// <summary>
        /// Ixtarex.Aspects.IFastAccess: Sets the fast value using the a map
        /// Generated from Token-Nodes mapping file.
        /// </summary>
        /// <param name="token">Token to use.</param>
        /// <param name="level">Level of path depth, for an animation component of level 0 should be 0.</param>
        /// <param name="value">Value to set.</param>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion Fast Access
    }
    /// <summary>
    /// This component exposes Rotation as a write-only property next to a readable YawPitchRoll.
    /// </summary>
    [Component("Cinematics/Cinematic Rotation", false)]
    public class CinematicRotationComponent : Component, IFastAccess
    {
        /// <summary>
        /// Set the component actor group rotation using transform quaternion.
        /// </summary>
        public Ixtarex.Engine.Vector3 Rotation
        {
            // Rotation has no getter, so code that tries to read it fails to compile.
            set
            {
            }
        }
        #region TokenField
        /// <summary>
        /// This map is static, so one dictionary serves every CinematicRotationComponent instance.
        /// </summary>
        private static Dictionary<FFA, int> __FastAccessMap;
        #endregion
        #region Methods
        /// <summary>
        /// Ixtarex.Engine.GameObject: Called when this component is created.
        /// </summary>
        protected override void OnCreate()
        {
        }
        /// <summary>
        /// Here, we set the rotation to the ActorGroup.
        /// </summary>
        void ApplyRotation()
        {
        }
        #endregion Methods
        /// <summary>
        /// Set the cinematic rotation component yaw, pitch, roll value.
        /// </summary>
        public Ixtarex.Engine.Vector3 YawPitchRoll { get; set; }
        /// <summary>
        /// Class constructor.
        /// </summary>
        public CinematicRotationComponent()
        {
        }
        #region Fast Access
        /// <summary>
        /// Ixtarex.Aspects.IFastAccess: Sets the fast value using the a map
        /// Generated from Token-Nodes mapping file.
        /// </summary>
        /// <param name="token">Token to use.</param>
        /// <param name="level">Level of path depth, for an animation component of level 0 should be 0.</param>
        /// <param name="value">Value to set.</param>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion Fast Access
    }
    /// <summary>
    /// Sub cinematic
    /// </summary>
    [Component("Sub Cinematuc", true)]
    public class SubCinematicComponent : CinematicComponent, IFastAccess
    {
        #region TokenField
        /// <summary>
        /// SubCinematicComponent keeps its own static token map. The base map is private, so the
        /// two classes never share one dictionary. Because the class lists IFastAccess again with
        /// its own explicit SetFastValue, calls made through IFastAccess on a SubCinematicComponent
        /// reach this class's method, not CinematicComponent's.
        /// </summary>
        private static Dictionary<FFA, int> __FastAccessMap;
        #endregion
        /// <summary>
        /// Class constructor.
        /// </summary>
        public SubCinematicComponent()
        {
        }
        #region Fast Access
        /// <summary>
        /// Ixtarex.Aspects.IFastAccess: Sets the fast value using the a map
        /// Generated from Token-Nodes mapping file.
        /// </summary>
        /// <param name="token">Token to use.</param>
        /// <param name="level">Level of path depth, for an animation component of level 0 should be 0.</param>
        /// <param name="value">Value to set.</param>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion Fast Access
    }
}
