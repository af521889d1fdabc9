/*
 * Hosts a Flash-style stage as a UI root and ties it to input, localization and rendering.
 * CreateRoot builds the display context, command list, stage and touch manager and puts the root
 * on the stage; DestroyRoot releases the context and the list. OnStart hooks the input manager and
 * a localization component, and OnStop unhooks them. Each Advance dispatches changed touches,
 * advances the stage and ticks UI timers. OnRender records the stage's drawing into the command
 * list that OnBeforeRender adds to the render, and both do nothing until the stage exists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Logs;
using Ixtarex.Engine.UI.Display;
using System.ComponentModel;
using gl_fx;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(false)]
    [Component("UI/SWF Component", false)]
    public class SWFComponent : UIRootComponent, ILoadingScreenProvider, IFastAccess
    {
        public enum ScaleModes { NoScale, ShowAll, NoBorder }
        /// <summary>
        /// Passed to the input hook made in OnStart, so it must be set before the component starts.
        /// </summary>
        uint inputPriority;
        public uint InputPriority { set { inputPriority = value; } }
        [TemplateIgnore(true)]
        [Browsable(false)]
        public Matrix? TouchEventsExternalTransform { set; get; }
        [Browsable(false)]
        [TemplateIgnore(true)]
        public bool CanProcessInputs { get; set; }

        protected Ixtarex.Engine.UI.Flash.Display.Stage stage;
        Matrix? previousTransform;
        bool wasDragging;

        /// <summary>
        /// Null when there is no application instance or it has no MenuManager system.
        /// </summary>
        MenuManager MenuManager
        {
            get
            {
                return GameApplication.Instance?.FindSystem<MenuManager>();
            }
        }

        void AppFocusGainedHandler()
        {
            Log.Info("SWF component app focus gained.");
        }

        ScaleModes scaleMode;

        TouchManager touchManager;
        public TouchManager Input { get { return touchManager; } }

        InputManager.InputHook inputHook;

        /// <summary>
        /// Turns input manager events into stage touches. OnInputEvent forwards raw pointer calls
        /// to Display and marks a per-touch Controller as changed. ProcessUpdates, once per
        /// Advance, reads each changed touch's platform state, hit-tests the stage and dispatches.
        /// Focus remembers the object the current touch began on.
        /// </summary>
        public class TouchManager
        {
            public static int TAP_DELAY = 0;
            public static int HOLD_DELAY = 0;

            public static int TAP_MAX_DISTANCE = 0;
            public static int HOLD_MAX_DISTANCE = 0;
            public static int TAP_MAX_DISTANCE_SQ = 0;
            public static int HOLD_MAX_DISTANCE_SQ = 0;


            /// <summary>
            /// Held through a weak reference, so a focused object that has been collected reads
            /// back as null. Setting the object already focused does nothing. Any other value runs
            /// SetFocus, stores it and raises FocusChanged, and the first assignment creates the
            /// weak reference, even for null.
            /// </summary>
            public Ixtarex.Engine.UI.Flash.Display.InteractiveObject Focus
            {
                get
                {
                    Ixtarex.Engine.UI.Flash.Display.InteractiveObject current = null;
                    focus?.TryGetTarget(out current);
                    return current;
                }
                private set
                {
                    if (focus != null)
                    {
                        focus.TryGetTarget(out var current);
                        if (current == value)
                        {
                            return;
                        }
                        SetFocus(value);

                        focus.SetTarget(value);

                        FocusChanged?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        SetFocus(value);

                        focus = new WeakReference<Ixtarex.Engine.UI.Flash.Display.InteractiveObject>(value);

                        FocusChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }

            public event EventHandler FocusChanged;

            /// <summary>
            /// Keyed by touch id, from Began until ProcessUpdates sees the platform report the
            /// touch as ended or cancelled.
            /// </summary>
            Dictionary<UInt64, Controller> activeControllers = new Dictionary<UInt64, Controller>();
            Controller hoverController;

            UInt64 primaryTouchId;
            bool hasPrimaryTouch;

            WeakReference<Ixtarex.Engine.UI.Flash.Display.InteractiveObject> focus;

            class Controller
            {
                public bool consumeInput;
                public bool primary;
                public UInt64 touchId;
                public long? lastEventTime;
                public long? lastMoveEventTime;
                public float maxDistanceSq;
                /// <summary>
                /// The platform told of this touch since it was last dispatched.
                /// </summary>
                public bool changed;

                public Ixtarex.Engine.UI.Flash.Display.InteractiveObject topMost;
            }

            SWFComponent component;
            public TouchManager(SWFComponent parent)
            {
                component = parent;

                UI.FlashLib.FlashLib.TouchManagerCreate();

                // The first UI root takes the input that no application is named for.
                DefaultTouchEvent.DefaultApplication ??= parent;
                DefaultMouseEvent.DefaultApplication ??= parent;
            }

            /// <summary>
            /// A touch from the input manager: the platform's view takes it, and a controller follows
            /// the finger until it ends; each frame's updates then dispatch it. A key going down goes
            /// to the stage at once.
            /// </summary>
            internal bool OnInputEvent(InputEvent inputEvent)
            {
                // Began creates a fresh controller for the id, replacing any that was left over.
                // Moved and Ended only mark an existing controller as changed, and an id without a
                // controller returns false. Key presses return true without touching controllers,
                // and other event types return false. The result is what the input hook's callback
                // returns.
                var id = inputEvent.TouchId;
                switch (inputEvent.Type)
                {
                    case InputManager.InputEventType.Touchpad_Began:
                        Display.PointerPressed((long)id, inputEvent.Position.x, inputEvent.Position.y);
                        activeControllers[id] = new Controller { touchId = id, primary = !hasPrimaryTouch };
                        break;
                    case InputManager.InputEventType.Touchpad_Moved:
                        Display.PointerMove((long)id, inputEvent.Position.x, inputEvent.Position.y);
                        break;
                    case InputManager.InputEventType.Touchpad_Ended:
                        Display.PointerReleased((long)id, inputEvent.Position.x, inputEvent.Position.y);
                        break;
                    case InputManager.InputEventType.Key_Pressed:
                        // A key going down is told to the stage's listeners.
                        component.Stage.DispatchEvent(new Event(KeyboardEventArgs.KEY_DOWN));
                        return true;
                    default:
                        return false;
                }
                if (!activeControllers.TryGetValue(id, out var controller))
                    return false;
                controller.changed = true;
                return true;
            }

            /// <summary>
            /// Calls Display's pointer function for the phase, then maps the phase to a stage
            /// event: began to TOUCH_BEGIN, moved to TOUCH_MOVE, and ended or cancelled to
            /// TOUCH_END. A begin goes through the hit object's DispatchBeginTouch, and a move or
            /// end goes through the stage's own dispatch.
            /// </summary>
            void DispatchInput(TouchPadEvent touchEvent, TouchManager.Controller activeController, Ixtarex.Engine.UI.Flash.Display.InteractiveObject topMost, Ixtarex.Engine.UI.Flash.Display.InteractiveObject oldTopMost)
            {
                if (touchEvent.type == TouchPadEvent.TOUCH_BEGIN)
                {
                    Display.PointerPressed(touchEvent.id, touchEvent.x, touchEvent.y);
                }
                else
                if (touchEvent.type == TouchPadEvent.TOUCH_MOVED)
                {
                    Display.PointerMove(touchEvent.id, touchEvent.x, touchEvent.y);
                }
                else
                if (touchEvent.type == TouchPadEvent.TOUCH_ENDED || touchEvent.type == TouchPadEvent.TOUCH_CANCELLED)
                {
                    Display.PointerReleased(touchEvent.id, touchEvent.x, touchEvent.y);
                }

                // The stage hears every touch first, as its capture handlers follow a finger wherever
                // it goes; then the object under it and its parents, in turn.
                var type = touchEvent.type == TouchPadEvent.TOUCH_BEGIN ? TouchEvent.TOUCH_BEGIN : touchEvent.type == TouchPadEvent.TOUCH_MOVED ? TouchEvent.TOUCH_MOVE : TouchEvent.TOUCH_END;
                var args = new Ixtarex.Engine.UI.Flash.Display.TouchEventArgs((int)activeController.touchId, type, new Vector2(touchEvent.x, touchEvent.y), Vector2.Zero, Vector2.Zero);
                if (type == TouchEvent.TOUCH_BEGIN)
                    topMost.DispatchBeginTouch(args);
                else if (type == TouchEvent.TOUCH_MOVE)
                    component.Stage.DispatchTouchMove(args);
                else
                    component.Stage.DispatchTouchEnd(args);
                topMost.DispatchEvent(type, args);

                // A touch that ends on the object it began on taps it; a cancelled one taps nothing.
                if (touchEvent.type == TouchPadEvent.TOUCH_ENDED && topMost == Focus)
                {
                    var tap = new Ixtarex.Engine.UI.Flash.Display.TouchEventArgs(args.TouchPointID, TouchEvent.TOUCH_TAP, args.GlobalPosition, Vector2.Zero, Vector2.Zero);
                    topMost.DispatchTouchTap(tap);
                    topMost.DispatchEvent(TouchEvent.TOUCH_TAP, tap);
                }
            }

            public void ProcessUpdates()
            {
                // Iterates a copy, because ended and cancelled controllers are removed inside the
                // loop. Only controllers marked changed since the last pass are handled. The flag
                // is cleared first, so a controller whose handling throws is logged and waits for
                // its next change.
                foreach (var v in activeControllers.Values.ToArray())
                {
                    if (!v.changed)
                        continue;
                    v.changed = false;
                    try
                    {
                        var oldTopMost = v.topMost;
                        // The position comes from the platform's state for this touch id,
                        // converted into stage coordinates; a miss falls back to the stage, so
                        // topMost is never null.
                        var pos = component.Stage.GlobalToLocal(new Point((float)v.touchId.ActualValue().TouchX, (float)v.touchId.ActualValue().TouchY));

                        v.topMost = component.Stage.HitTestPoint(pos.x, pos.y);

                        if (v.topMost == null)
                            v.topMost = component.Stage;
                        // The event id comes from the platform's TouchPrimary value. Id 0 is
                        // handled as the mouse and needs a default mouse application; any other id
                        // needs a default touch application.
                        var touch = new TouchPadEvent(v.touchId.ActualValue().TouchPhase.ToTouchPadEventType(), component.Stage.getTimer(), (long)v.touchId.ActualValue().TouchPrimary, pos.x, pos.y,1.0f,1.0f);
                        if((0 == touch.id && DefaultMouseEvent.DefaultApplication != null) || (0 != touch.id && DefaultTouchEvent.DefaultApplication != null))
                        {
                            ProcessTouch(v.topMost, v, touch);

                            // Cancelled phases reach ProcessTouch and are forwarded to Display
                            // like ended ones.
                            if(DefaultMouseEvent.DefaultApplication != null && (touch.type == TouchPadEvent.TOUCH_BEGIN || touch.type == TouchPadEvent.TOUCH_MOVED || touch.type == TouchPadEvent.TOUCH_ENDED || touch.type == TouchPadEvent.TOUCH_CANCELLED)) // mobile platforms
                                DispatchInput(touch, v, v.topMost, oldTopMost);
                        }
                        // Removal follows the platform phase even when no default application took
                        // the touch.
                        if (touch.type == TouchPadEvent.TOUCH_ENDED || touch.type == TouchPadEvent.TOUCH_CANCELLED)
                            activeControllers.Remove(v.touchId);
                    }
                    catch (Exception e)
                    {
                        Ixtarex.Logs.Log.Error("UI", e.Message, e);
                    }
                }
                // On Win32 with no touch held, hover is given the focused object. Once the hover
                // controller has a move time, it is also given a mouse event at the primary
                // pointer's position.
                if (activeControllers.Count == 0 && PlatformWrapper.Platform == gl_fx.Platform.Win32) //desktop platforms
                    ProcessHover(Focus, hoverController, hoverController.lastMoveEventTime.HasValue ? new MouseEvent { AltKey = false, ButtonDown = false, CtrlKey = false, ShiftKey = false, Timestamp = component.Stage.getTimer(), localX = (float)InputDispatchBridge.TouchX(InputDispatchBridge.PrimaryTouchID()), localY = (float)InputDispatchBridge.TouchY(InputDispatchBridge.PrimaryTouchID()), relatedEvent = null } : null);
            }

            public void Reset()
            {
                ResetFocus();
            }

            /// <summary>
            /// Only a begin changes focus, so Focus stays on the object the touch began on until
            /// the next begin; this is what the tap check in DispatchInput compares with.
            /// </summary>
            void ProcessTouch(Ixtarex.Engine.UI.Flash.Display.InteractiveObject topMost, TouchManager.Controller controller, TouchPadEvent touchEvent)
            {
                if (touchEvent.type == TouchPadEvent.TOUCH_BEGIN)
                {
                    Focus = topMost;
                }
            }

            public void ResetFocus()
            {
                Focus = null;
            }

            void SetFocus(Ixtarex.Engine.UI.Flash.Display.InteractiveObject next)
            {
            }

            /// <summary>
            /// Sends a pointer move with id 0 at the mouse position when there is a new or a
            /// previous hovered object; when both are null, nothing is sent.
            /// </summary>
            void DispatchHover(MouseEvent mouseEvent, TouchManager.Controller activeController, Ixtarex.Engine.UI.Flash.Display.InteractiveObject topMost, Ixtarex.Engine.UI.Flash.Display.InteractiveObject oldTopMost)
            {
                if (topMost != null && topMost != oldTopMost)
                {
                    Display.PointerMove(0, mouseEvent.localX, mouseEvent.localY);
                }
                else
                if (oldTopMost != null)
                {
                    Display.PointerMove(0, mouseEvent.localX, mouseEvent.localY);
                }
            }

            void ProcessHover(Ixtarex.Engine.UI.Flash.Display.InteractiveObject topMost, TouchManager.Controller controller, MouseEvent mouseEvent)
            {
                
            }
        }

        /// <summary>
        /// Set on each stage resize from the world's main camera.
        /// </summary>
        public float CameraDistance { get; private set; }
        public UI.Flash.Display.Stage Stage { get; private set; }

        /// <summary>
        /// Only false is accepted; true throws NotSupportedException.
        /// </summary>
        public bool MultiTouch
        {
            set { if (value) throw new NotSupportedException(); }
        }

        [Obsolete]
        public bool MultiThreadedRender
        {
            set { if (value) Log.Warning("Engine does not yet support multithreaded rendering of flash files."); }
        }

        /// <summary>
        /// Created in SetupRendering, then released and zeroed in DestroyRoot.
        /// </summary>
        private IntPtr displayContext;

        /// <summary>
        /// The render handler the stage's objects are drawn with.
        /// </summary>
        internal IntPtr DisplayContext => displayContext;
        private Ixtarex.Engine.UI.Display.IRaycaster raycaster;
        public Ixtarex.Engine.UI.Display.IRaycaster Raycaster { set { raycaster = value; } }

        protected internal override void CreateRoot()
        {
            // The base root is made first so that SetupRendering can add it to the new stage; the
            // resize handler is attached once that stage exists.
            base.CreateRoot();
            SetupRendering();

            Stage.StageResized += Stage_StageResized;
        }

        /// <summary>
        /// The camera the UI is drawn for: the world's main camera.
        /// </summary>
        CameraComponent camera => World?.MainCamera;

        /// <summary>
        /// Makes the stage that holds the root, the touch manager that feeds it, and hands the
        /// stage to the raycaster.
        /// </summary>
        void SetupRendering()
        {
            // The engine is initialised before its display context and command list are created. A
            // raycaster already assigned by now receives the new stage.
            var engine = FlashEngine.Initialize();
            displayContext = engine.CreateDisplayContext();
            swfCommandList = FlashEngine.CreateCommandList("SWF");
            Stage = new UI.Flash.Display.Stage(this);
            stage = Stage;
            if (root != null)
                Stage.AddChild(root);
            touchManager = new TouchManager(this);
            raycaster?.SetStage(Stage);
        }

        /// <summary>
        /// Lays out again every text field on the stage, so their glyphs follow the font scale and
        /// the language.
        /// </summary>
        void RecreateTextFields()
        {
            if (Stage != null)
                RecreateTextFields(Stage);
        }

        /// <summary>
        /// Depth first: each child relays its text, then its own children are visited.
        /// </summary>
        static void RecreateTextFields(UI.Flash.Display.DisplayObjectContainer container)
        {
            foreach (var child in container.Children)
            {
                child.RecreateText();
                if (child is UI.Flash.Display.DisplayObjectContainer inner)
                    RecreateTextFields(inner);
            }
        }

        void Stage_StageResized(object sender, System.EventArgs e)
        {
            UpdateScale();
            // Half the near distance divided by the tangent of the field of view: with a near
            // distance of 1 and a 45 degree FOV, the tangent is 1 and the distance is 0.5. The
            // world's main camera must exist whenever the stage resizes.
            CameraDistance = 0.5f * camera.Near/(float)Math.Tan(Mathf.Deg2Rad(camera.FOV.Degrees));
        }

        internal override void DestroyRoot()
        {
            base.DestroyRoot();
            // The stage's display context and command list go with the root they drew.
            if (displayContext != IntPtr.Zero)
            {
                FlashEngine.Instance?.ReleaseDisplayContext(displayContext);
                // Zeroing the handles makes a later DestroyRoot skip the release.
                displayContext = IntPtr.Zero;
            }
            if (swfCommandList != IntPtr.Zero)
            {
                FlashEngine.DestroyCommandList(swfCommandList);
                swfCommandList = IntPtr.Zero;
            }
        }

        [Browsable(false)]
        [TemplateIgnore(true)]
        public bool VisibleInAllViews { set; get; }

        [Browsable(false)]
        [TemplateIgnore(true)]
        public bool UpdateOnLoad { set; get; }

        public bool ManualInput { set; private get; }

        #region Scaling
        /// <summary>
        /// The value itself is not stored. Assigning FontMaxScale runs that setter too, so a
        /// FontScale assignment rescales and relays out every text field twice.
        /// </summary>
        public float FontScale { set { FontMaxScale = -1; UpdateScale(); RecreateTextFields(); } }

        public float FontMaxScale { set { UpdateScale(); RecreateTextFields(); } }

        /// <summary>
        /// Static, so these settings are shared by every SWF component.
        /// </summary>
        private static int glyphTextureSize;
        public static int GlyphTextureSize { set { glyphTextureSize = value; } }
        private static int bitmapTextureSize;
        public static int BitmapTextureSize { set { bitmapTextureSize = value; } }
        private static float globalFontScale;
        public static float GlobalFontScale { set { globalFontScale = value;  } }

        public Vector2 GlyphTextureCacheSize { set; private get; }
        public Vector2 BitmapTextureCacheSize { set; private get; }

        public Vector2 ReferenceResolution { set; private get; }

        public ScaleModes ScaleMode { set { scaleMode = value; UpdateScale();} }

        [TemplateIgnore(true)]
        public Vector3 ViewOffset { set; private get; }

        void UpdateScale()
        {
        }


        #endregion


        /// <summary>
        /// Static and set again by each instance's OnCreate, so all instances use the last id made.
        /// </summary>
        static int SWFEventId;

        public override void OnStart()
        {
            // Starting a SWF root unpauses and hides the UIManager.
            if (UI.UIManager.instance != null)
            {
                UI.UIManager.instance.Paused = false;
                UI.UIManager.instance.Hide();
            }

            // The text follows the language of the localization on this object or above it.
            localization = GameObject?.GetComponentInParent<LocalizationComponent>();
            if (localization != null)
            {
                localization.LanguageChanged += Localization_LanguageChanged;
                localization.PostLanguageChanged += Localization_PostLanguageChanged;
            }

            // The input manager's touches and keys reach the stage through this root's touch manager.
            inputHook = new InputManager.InputHook(inputEvent => touchManager != null && touchManager.OnInputEvent(inputEvent), inputPriority, World);
        }

        LocalizationComponent localization;

        public override void OnStop()
        {
            // Undoes OnStart: the localization handlers come off and the input hook is disposed,
            // so this root stops receiving input.
            if (localization != null)
            {
                localization.LanguageChanged -= Localization_LanguageChanged;
                localization.PostLanguageChanged -= Localization_PostLanguageChanged;
                localization = null;
            }
            inputHook?.Dispose();
            inputHook = null;
        }

        protected override void OnCreate()
        {
            SWFEventId = Profiler.CreateEventId("SWF");
        }

        protected override void OnDestroy()
        {
            previousTransform = null;
        }

        /// <summary>
        /// Each frame steps the touches, the stage's animations and its world, and the UI timers
        /// by the frame's time.
        /// </summary>
        protected override void Advance()
        {
            // Touches are dispatched before the stage advances, so their handlers' changes are
            // included in this frame's animation step. Before CreateRoot there is no stage, and
            // only the base advance runs.
            base.Advance();
            if (Stage == null)
                return;
            touchManager?.ProcessUpdates();
            var dt = TimeSpan.FromSeconds(Time.DeltaTime);
            Stage.DoAdvance(ref dt);
            FlashEngine.Instance?.UpdateActiveTimers(Time.DeltaTime);
        }

        Profiler.EventType SWFEventType = Profiler.EventType.None;

        IntPtr swfCommandList;

        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            // The profiler event is registered once per instance, on the first render, with the
            // device's thread count.
            if (SWFEventType == Profiler.EventType.None)
                SWFEventType = Profiler.AddEvent(SWFEventId, "SWFComponent.Render", renderInfo.platformAdapter.GetDeviceThreadCount());

            using (Profiler.GetScope(SWFEventType))
            {
                renderInfo.AddCommandList(swfCommandList);
            }
        }

        /// <summary>
        /// Records the stage's drawing into the command list that the next frame's render adds:
        /// the objects' world matrices are brought up to date, then the display list is drawn
        /// through the display context.
        /// </summary>
        public override void OnRender(RenderInfo renderInfo)
        {
            var engine = FlashEngine.Instance;
            if (Stage == null || engine == null)
                return;
            // The command list and display context are made current before drawing, and world
            // matrices are refreshed so that the display pass uses this frame's transforms.
            FlashEngine.SetCommandList(swfCommandList);
            engine.SetDisplayContext(displayContext);
            Stage.UpdateWorldMatrices();
            // Drawing starts from an identity matrix, the default colour transform and the default
            // blend mode.
            Stage.DoDisplay(displayContext, new UI.Flash.Display.DisplayParams(UI.Flash.Geom.Matrix.Identity, UI.Flash.Geom.ColorTransform.Default, default(BlendMode), true));
            engine.ExecuteDisplayLists(displayContext);
        }

        internal override void OnEndRenderLayer(RenderInfo renderInfo)
        {
            // Adds a render barrier after this root's layer.
            renderInfo.AddBarrier();
        }

        bool wasSafeAreaInsetSet;
        bool wasInputManagerEnabled;
        bool wasRendererSceneActive;
        bool wasRendererSceneActiveInit;

        /// <summary>
        /// A language change relays out every text field; the menu manager is told only after the
        /// change has completed.
        /// </summary>
        private void Localization_LanguageChanged(Culture? from, Culture to)
        {
            RecreateTextFields();
        }

        private void Localization_PostLanguageChanged(Culture? from, Culture to)
        {
            MenuManager?.PostLocalizationChanged();
        }
    }
}
