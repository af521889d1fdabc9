using Ixtarex.Util;

namespace Game.Utils
{
    public struct ClippingInfo
    {
        /// <summary>
        /// Range only marks 0 to 1; the setters do not clamp.
        /// </summary>
        [Range(0f, 1f)]
        public float BeginPercent { get; set; }
        
        [Range(0f, 1f)]
        public float EndPercent { get; set; }
    }
}
