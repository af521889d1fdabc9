using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Ixtarex.Engine.Editor;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Class GameView.
    /// </summary>
    public partial class GameView : IDisposable, INativeReference
    {
        bool mainView = false;
        bool editorView = false;
        RenderTarget viewTarget;
        RenderTarget deferredViewTarget;
        static readonly List<GameView> views = new List<GameView>();

        World world;
        bool renderInProgress = false;
        FrameStats renderStats;
        CameraComponent camera;
        #region Construct and destruct

        /// <summary>
        /// Default captured file path
        /// </summary>
        public const string DefaultCaptureFile = "screencapture.png";

        /// <summary>
        /// Initializes a new instance of the <see cref="GameView"/> class.
        /// </summary>
        /// <param name="hwnd">The hwnd.</param>
        /// <param name="world">The world.</param>
        /// <param name="mainView">if set to <c>true</c> [main view].</param>
        /// <param name="editorView">if set to <c>true</c> [editor view].</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameView(IntPtr hwnd, World world, bool mainView, bool editorView)
        {            
            this.mainView = mainView;
            this.editorView = editorView;
            // Runs before the native object exists, so editor views start with no post process at
            // all.
            if (this.editorView)
                this.PostProcessEnabled = false;

            // The setter subscribes to component removals; Render later replaces this world with
            // the camera owner's world whenever a camera is set.
            this.World = world;     //we just take this world as default but we don't create an world
            // The native object must exist before Init_private, which passes this.self to native
            // code.
            this.InitSelf(GameView.GameView_Construct());

            this.Init_private(hwnd, mainView);
            // Dispose raises Disposing before CloseHandle, so this handler can still destroy the
            // view target while the native view exists.
            this.Disposing += this.GameView_Disposing;
            lock (GameView.views)
                GameView.views.Add(this);
        }

        /// <summary>
        /// Swaps the buffers of every view not yet disposed.
        /// </summary>
        public static void SwapAllView()
        {
            GameView[] all;
            lock (GameView.views)
                all = GameView.views.ToArray();
            foreach (GameView view in all)
                view.SwapBuffers();
        }

        /// <summary>
        /// The screen target of this view's display, made when first asked for.
        /// </summary>
        public RenderTarget ViewTarget
        {
            get { return this.viewTarget ?? (this.viewTarget = new RenderTarget(GameView.GameView_GetDisplayId_private(this.self))); }
        }

        /// <summary>
        /// The second screen target of this view's display, which deferred rendering draws into,
        /// made when first asked for.
        /// </summary>
        public RenderTarget DeferredViewTarget
        {
            get { return this.deferredViewTarget ?? (this.deferredViewTarget = new RenderTarget(GameView.GameView_GetDisplayId_private(this.self))); }
        }

        /// <summary>
        /// Hands the size of this view, in pixels, to action.
        /// </summary>
        public unsafe void GetSize(Action<Vector2> action)
        {
            Vector2 size;
            GameView.GameView_GetSize(this.self, (IntPtr)(&size));
            action(size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GameView_Disposing()
        {
            this.ViewTarget.Destroy();
            this.Disposing += this.GameView_Disposing;
        }

        #endregion Construct and destruct

        /// <summary>
        /// Gets or sets the world.
        /// </summary>
        /// <value>The world.</value>
        public World World
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // Detaches from the old world before switching, so the view never handles removals
                // from two worlds; null is allowed on either side.
                if (this.world != null)
                {
                    this.world.AnyComponentRemoved -= this.world_AnyComponentRemoved;
                }

                this.world = value;

                if (this.world != null)
                {
                    this.world.AnyComponentRemoved += this.world_AnyComponentRemoved;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.world;
            }
        }

        /// <summary>
        /// The post process this view made for itself, or null.
        /// </summary>
        public SSAOPostProcess PostProcess { get; private set; }

        /// <summary>
        /// The screen capture of the main view in progress, or null; removing a component finishes it.
        /// </summary>
        public ScreenCapture MainViewCaptureOn { get; private set; }

        /// <summary>
        /// Starts capturing this view into file; the capture is finished when a component of the
        /// world is removed. False when the native view refuses.
        /// </summary>
        public bool BeginCaptureScreen(string file = DefaultCaptureFile)
        {
            if (!GameView.GameView_BeginCaptureScreen(this.self))
                return false;
            this.MainViewCaptureOn = new ScreenCapture(this, file);
            return true;
        }

        /// <summary>
        /// A capture of a view under way, written to its file when finished.
        /// </summary>
        public class ScreenCapture
        {
            readonly GameView view;
            readonly string file;

            internal ScreenCapture(GameView view, string file)
            {
                this.view = view;
                this.file = file;
            }

            /// <summary>
            /// Ends the capture and writes the file; false when the native view could not.
            /// </summary>
            public bool Finish()
            {
                IntPtr filename = StringMarshaler.Instance.ConvertManagedToNative(this.file);
                try
                {
                    return GameView.GameView_EndCaptureScreen_private(this.view.self, filename);
                }
                finally
                {
                    StringMarshaler.Instance.CleanUpNativeData(filename);
                }
            }
        }

        /// <summary>
        /// Sets a value indicating whether [post process enabled].
        /// </summary>
        /// <value><c>true</c> if [post process enabled]; otherwise, <c>false</c>.</value>
        public bool PostProcessEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // false drops post processing; true builds a brand-new SSAO post process on every
                // call.
                if (value == false)
                    this.PostProcess = null;
                else
                {
                    SSAOPostProcess pp = new SSAOPostProcess();
                    var state = new PostProcessBridgeState();
                    // ShowInEditor and ShowInMainView are always opposite to each other, and other
                    // views never show it.
                    state.ShowInEditor = !this.mainView;
                    state.ShowInMainView = this.mainView;
                    state.ShowInOtherViews = false;

                    pp.AddComponent(new PostProcessBridgeComponent(state));

                    this.PostProcess = pp;
                }
            }
        }

        /// <summary>
        /// Gets the render stats.
        /// </summary>
        /// <value>The render stats.</value>
        public FrameStats RenderStats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.renderStats = value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.renderStats;
            }
        }

        /// <summary>
        /// Sets the camera.
        /// </summary>
        /// <value>The camera.</value>
        public CameraComponent Camera
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Write-only; Render reads it to pick the world and to link the camera back to
                // this view.
                this.camera = value;
            }
        }


        /// <summary>
        /// Invoked when any CC component is removed
        /// </summary>
        /// <param name="c">The c.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void world_AnyComponentRemoved(object sender, ComponentListItemArgs c)
        {
            // Any component removal, camera or not, finishes and clears an active main-view
            // capture.
            if(this.mainView && this.MainViewCaptureOn != null)
            {
                this.MainViewCaptureOn.Finish();
                this.MainViewCaptureOn = null;
            }
            // Only camera removals trigger picking a replacement camera.
            if (c.Component is CameraComponent)   //other cameras dont matter
            {
                if (c.Component is MainCameraComponent)
                    this.camera = null;

                // Prefers MainCameraComponent.Any, then falls back to CameraComponent.Any; if both
                // give null the view has no camera and Render keeps the current world.
                this.camera = MainCameraComponent.Any<CameraComponent>();
                if(this.camera == null)
                    this.camera = CameraComponent.Any();
            }
        }

        /// <summary>
        /// Renders the world of this view to this window
        /// </summary>
        /// <param name="drawDebug">if set to <c>true</c> [draw debug].</param>
        /// <param name="drawEditorOnly">if set to <c>true</c> [draw editor only].</param>
        /// <param name="swapBuffers">if set to <c>true</c> [swap buffers].</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Render(bool drawDebug = true, bool drawEditorOnly = true, bool swapBuffers = true)
        {
            this.renderInProgress = true;
            //render to a specific window
            
            if (this.camera != null)
            {
                // The view follows its camera: the world becomes the camera's owner, and the
                // camera points back here so its view targets can be found later.
                this.World = this.camera.World;
                this.camera.view = this;
            }

            //viewport
            this.PrepareRender_private();
            // Application.Viewport is shared, so every render resets it to this view's size after
            // the native prepare step and before drawing.
            this.GetSize((s) => { Application.Viewport = s; });


            this.RenderStats = RenderView.Render(drawDebug, drawEditorOnly);

            //swap buffer
            if(swapBuffers)
                this.SwapBuffers();

            //done with this window
            this.renderInProgress = false;
        }

        /// <summary>
        /// Swaps the buffers
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SwapBuffers()
        {
            // Swaps only the first window whose View is this view; nothing is swapped when no
            // window matches.
            foreach (var w in Application.OpenGLWindows)
            {
                if (w.View == this)
                {
                    w.Swap();
                    break;
                }
            }
        }

        /// <summary>
        /// Gets the self.
        /// </summary>
        /// <value>The self.</value>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.self; } }

        /// <summary>
        /// Occurs when [disposing].
        /// </summary>
        protected event Action Disposing;
        [TemplateIgnore(true)]
        private IntPtr self = IntPtr.Zero;
        private Action onDipose;
        private bool autoDestroy = false;

        /// <summary>
        /// "__Internal" resolves the symbol from the running image itself, so the native side must
        /// be linked into the process.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GameView_Destruct", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GameView_Destruct(IntPtr self);

        [DllImport("__Internal", EntryPoint = "GameView_Construct", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GameView_Construct();

        /// <summary>
        /// U1 marshals the bool as a single byte to match a one-byte native bool.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "GameView_Init_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GameView_Init_private(IntPtr self, IntPtr hwnd, [MarshalAs(UnmanagedType.U1)] bool mainView);

        [DllImport("__Internal", EntryPoint = "GameView_GetDisplayId_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 GameView_GetDisplayId_private(IntPtr self);

        [DllImport("__Internal", EntryPoint = "GameView_PrepareRender_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GameView_PrepareRender_private(IntPtr self);

        [DllImport("__Internal", EntryPoint = "GameView_GetSize", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GameView_GetSize(IntPtr self, IntPtr ret);

        [DllImport("__Internal", EntryPoint = "GameView_BeginCaptureScreen", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool GameView_BeginCaptureScreen(IntPtr self);

        [DllImport("__Internal", EntryPoint = "GameView_EndCaptureScreen_private", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool GameView_EndCaptureScreen_private(IntPtr self, IntPtr filename);
        /// <summary>
        /// Inits the self.
        /// </summary>
        /// <param name="_self">The self.</param>
        /// <param name="autoDestroy">if set to <c>true</c> [automatic destroy].</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            // A native handle can be attached only once per object; a second call throws.
            if (this.self != IntPtr.Zero)
                throw new NotSupportedException("This object is already initialized!");

            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Destructor to allow deallocate this object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Destroys natively only for owned handles, only before Dispose2 marks the object
            // disposed, and zeroes the handle so this runs at most once.
            if (this.autoDestroy && !this.disposed && this.self != IntPtr.Zero)
            {
                GameView.GameView_Destruct(this.self);
                this.self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Realease the resources allocated in this object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose() {
            this.Dispose();
        }

        private bool disposed = false;

        /// <summary>
        /// Realease the resources allocated in this object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            //dispose managed objs
            if (this.Disposing != null) { this.Disposing(); this.Disposing = null; };
            lock (GameView.views)
                GameView.views.Remove(this);
            // Disposing handlers run first, while the native handle is still valid.
            this.CloseHandle();

            this.Dispose2(false);
        }
        /// <summary>
        /// Realease the resources allocated in this object
        /// </summary>
        /// <param name="disposing">if true, called from Dispose(), if not true called from ~.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            this.disposed = true;   //prevents double destruct
        }

        /// <summary>
        /// This method will be overided if native construct and destruct are not trivial, this method will point to the
        /// correct constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
            // The base implementation always throws; subclasses with non-trivial native
            // construction must override it.
            throw new System.Exception("virtual void ConstructNative not implemented?");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Init_private(IntPtr hwnd, [MarshalAs(UnmanagedType.U1)] bool mainView)
        {
            // Uses this.self, so this is valid only after InitSelf.
            GameView.GameView_Init_private(this.self, hwnd, mainView);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void PrepareRender_private()
        {
            GameView.GameView_PrepareRender_private(this.self);
        }

    }
}
