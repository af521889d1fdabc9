using Game.Utils;
using Ixtarex.Engine;

namespace Game.Components
{
    public static class ScriptingHelper
    {
        /// <summary>
        /// Whether the clipping must be taken anew: it was marked dirty, or its camera is not the
        /// given one. The clipping then takes the camera, its next borders kept within the screen
        /// pulled in by the overflow, and the mark is cleared.
        /// </summary>
        public static bool HasChanged(ref bool dirty, ref ClippingInfo clipping, CameraComponent camera, float overflow)
        {
            if (clipping == null || (!dirty && clipping.Camera == camera))
                return false;
            clipping.UpdateWithCamera(camera);
            clipping.Next.UpdateClipping();
            float top = clipping.ScreenRectangle.YMax - overflow;
            clipping.Next.UpperBorderinScreenCoordinates = System.Math.Min(clipping.Next.UpperBorderinScreenCoordinates, top);
            clipping.Next.LowerBorderinScreenCoordinates = System.Math.Max(clipping.Next.LowerBorderinScreenCoordinates, -top);
            dirty = false;
            return true;
        }
    }
}
