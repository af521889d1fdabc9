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
    }
}
