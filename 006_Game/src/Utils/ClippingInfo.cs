using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Utils
{
    public class ClippingInfo
    {
        /// <summary>
        /// Range only marks 0 to 1; the setters do not clamp.
        /// </summary>
        [Range(0f, 1f)]
        public float BeginPercent { get; set; }
        
        [Range(0f, 1f)]
        public float EndPercent { get; set; }

        private ClippingInfo next;
        private ClippingInfo previous;

        /// <summary>
        /// The clipping whose least clipping (in pixels) applies; renderers may share one.
        /// </summary>
        public ClippingInfo Clipping { get; set; }

        public float MinClipping { get; set; }

        public float MinClippingInPixels => (Clipping ?? this).MinClipping;

        /// <summary>
        /// The borders (in screen coordinates, -1 at the bottom to 1 at the top) that the
        /// renderers clip to.
        /// </summary>
        public float UpperBorderinScreenCoordinates { get; set; } = 1f;

        public float LowerBorderinScreenCoordinates { get; set; } = -1f;

        /// <summary>
        /// The clipping taken next, and the one it replaced: UpdateWithCamera moves the next to
        /// the previous.
        /// </summary>
        public ClippingInfo Next => next ?? (next = new ClippingInfo { Clipping = this });

        public ClippingInfo Previous => previous ?? (previous = new ClippingInfo { Clipping = this });

        /// <summary>
        /// The camera of the last update, the screen rectangle (-1 to 1 both ways) and the scene's
        /// height, bottom and top (Height) in pixels of the virtual canvas.
        /// </summary>
        public CameraComponent Camera { get; private set; }

        public Rect ScreenRectangle { get; private set; } = new Rect(-1, -1, 2, 2);

        public float SceneHeight { get; private set; }

        public float Bottom { get; private set; }

        public float Height => Bottom + SceneHeight;

        /// <summary>
        /// Takes the camera's view: the next clipping becomes the previous one, and the scene
        /// spans the virtual canvas.
        /// </summary>
        public void UpdateWithCamera(CameraComponent camera)
        {
            Camera = camera;
            previous = new ClippingInfo { Clipping = this, UpperBorderinScreenCoordinates = Next.UpperBorderinScreenCoordinates, LowerBorderinScreenCoordinates = Next.LowerBorderinScreenCoordinates, SceneHeight = SceneHeight, Bottom = Bottom };
            SceneHeight = Components.ScriptingCanvasFit.VirtualCanvasSizeInPixels.y;
            Bottom = 0f;
        }

        /// <summary>
        /// Sets the borders from the clipping alone: the least clipping in from the top and bottom
        /// of the screen rectangle.
        /// </summary>
        public void UpdateClipping()
        {
            float clip = Components.ScriptingUtility.ConvertPixelToScreen(MinClippingInPixels) + 1f;
            UpperBorderinScreenCoordinates = ScreenRectangle.YMax - clip;
            LowerBorderinScreenCoordinates = ScreenRectangle.Y + clip;
        }
    }
}
