using Ixtarex.Engine;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A value type, so assigning or passing it copies every field; setting a property on a copy
    /// leaves the original unchanged.
    /// </summary>
    public struct RenderInfo
    {
        private bool _editorVisible;
        private bool _debugVisible;
        private bool _menuVisible;
        private bool _postProcessVisible;
        private CameraComponent _camera;
        private System.IntPtr _view;
        private bool _isEditorView;
        private int _width;
        private int _height;
        private World.RenderLayer[] _cullingLayers;
        private World.RenderLayer _currentCullingLayer;
        private State _cullingState;
        private State _state;
        private Time _renderDeltaTime;
        private SceneNodeDirtyState _dirtyState;

        /// <summary>
        /// What a pass culls against: the view and projection of a culling layer. The default
        /// state is empty, and a pass with it culls against its camera's own view.
        /// </summary>
        public struct State
        {
            private bool _set;

            public State(Matrix4 view, Matrix4 projection)
            {
                View = view;
                Projection = projection;
                _set = true;
            }

            public Matrix4 View { get; }

            public Matrix4 Projection { get; }

            public bool Empty { get { return !_set; } }
        }

        /// <summary>
        /// show editor in game
        /// </summary>
        public bool EditorVisible
        {
            set
            {
                _editorVisible = value;
            }
        }

        public bool DebugVisible
        {
            set
            {
                _debugVisible = value;
            }
        }

        public bool MenuVisible
        {
            set
            {
                _menuVisible = value;
            }
        }
        public bool PostProcessVisible
        {
            set
            {
                _postProcessVisible = value;
            }
        }

        public CameraComponent Camera
        {
            get { return _camera; }
            set
            {
                _camera = value;
            }
        }

        public System.IntPtr ViewId
        {
            set
            {
                _view = value;
            }
        }

        /// <summary>
        /// Derived rather than stored: true only while the handle set through ViewId equals
        /// Engine.MainView.
        /// </summary>
        public bool IsMainView { get { return _view == Engine.MainView.Self; } }
        /// <summary>
        /// Set independently of ViewId; nothing here keeps it consistent with IsMainView.
        /// </summary>
        public bool IsEditorView { set { _isEditorView = value; } }

        public int Width
        {
            get { return _width; }
            set
            {
                _width = value;
            }
        }
        public int Height
        {
            get { return _height; }
            set
            {
                _height = value;
            }
        }

        /// <summary>
        /// The layers drawn in passes of their own, each culled with the culling state, before the
        /// default layer; none unless set.
        /// </summary>
        public World.RenderLayer[] CullingLayers
        {
            get { return _cullingLayers ?? System.Array.Empty<World.RenderLayer>(); }
            set
            {
                _cullingLayers = value;
            }
        }

        public World.RenderLayer CurrentCullingLayer
        {
            get { return _currentCullingLayer; }
            set
            {
                _currentCullingLayer = value;
            }
        }

        public State CullingState
        {
            get { return _cullingState; }
            set
            {
                _cullingState = value;
            }
        }

        /// <summary>
        /// The state the current pass is drawn with.
        /// </summary>
        public void SetState(State state)
        {
            _state = state;
        }

        /// <summary>
        /// Back to the default layer with an empty state, for the final pass.
        /// </summary>
        public void ResetState()
        {
            _state = default(State);
            _currentCullingLayer = World.RenderLayer.Default;
        }

        /// <summary>
        /// Whether the scene-node changes of this frame under mask are those of state; the changes
        /// under mask are then cleared from this render info.
        /// </summary>
        public bool ConsumeState(SceneNodeDirtyState mask, SceneNodeDirtyState state)
        {
            bool matches = (_dirtyState & mask) == state;
            _dirtyState &= ~mask;
            return matches;
        }

        /// <summary>
        /// The time since the previous frame was drawn.
        /// </summary>
        public Time RenderDeltaTime
        {
            get { return _renderDeltaTime; }
            set
            {
                _renderDeltaTime = value;
            }
        }

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void RenderInfo_AddCommandList(System.IntPtr view, System.IntPtr commandList);

        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void RenderInfo_AddBarrier(System.IntPtr view);

        /// <summary>
        /// The render device's adapter this frame is drawn with.
        /// </summary>
        public PlatformAdapter platformAdapter
        {
            get { return PlatformAdapter.Current; }
        }

        /// <summary>
        /// Has the view execute a recorded command list in this pass.
        /// </summary>
        public void AddCommandList(System.IntPtr commandList)
        {
            RenderInfo_AddCommandList(_view, commandList);
        }

        /// <summary>
        /// Orders the work added after it behind the work added before it.
        /// </summary>
        public void AddBarrier()
        {
            RenderInfo_AddBarrier(_view);
        }
    }
}
