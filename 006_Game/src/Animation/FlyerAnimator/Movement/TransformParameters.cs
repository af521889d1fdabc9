/*
 * Exposes a rotation, a scale and an inverse scale with private setters, plus an Init that takes a
 * scale and a rotation.
 */
using Ixtarex.Engine;

namespace Game.Animation.FlyerAnimator.Movement
{
    public class TransformParameters
    {
        #region Properties
        public Quaternion Rotation { get; private set; }
        public Vector3 Scale { get; private set; }
        public Vector3 ScaleInv { get; private set; }

        #endregion

        #region PublicMethods
        public void Init(float scale, Quaternion rotation)
        {
        }
        #endregion
    }
}
