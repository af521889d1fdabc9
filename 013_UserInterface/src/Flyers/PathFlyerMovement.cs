/*
 * Sets up a path-based flyer movement around a fresh GameObject, pathObj. When the parameters
 * carry a flyer, it derives a start position from pathObj, including the world point and the
 * camera's screen point, and then calls Init.
 */
using Game.Flyer;
using Game.Scripts.Events;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;
using System;

namespace UserInterface.Flyers
{
    public class PathFlyerMovement : IFlyerMovement
    {
        private VFX vfx;

        private GameObject pathObj;

        private FlyerPosition startPosition;
        private FlyerPosition targetPosition;

        EmbeddedAnimatorComponent animator;

        private bool disableRotation;

        /// <summary>
        /// The removal handler is subscribed and pathObj is created before the null check. When
        /// flyerParams.flyer is null, the constructor returns with startPosition unset and Init not
        /// called.
        /// </summary>
        public PathFlyerMovement(VFX vfx, EventManager.FlyerParameters flyerParams)
        {
            this.vfx = vfx;
            this.vfx.RemovedFromStage += this.Vfx_RemovedFromStage;
            this.pathObj = GameObject.Create();

            if(flyerParams.flyer == null)
            {
                return;
            }

            this.startPosition = new FlyerPosition(this.pathObj);
            // Shifts pathObj by the start position's offset before its position is copied into
            // WorldPosition and projected to cameraPosition. Each of these steps reads the result
            // of the one before.
            this.pathObj.SetPosition(new Vector2(this.pathObj.X + this.startPosition.offset.x, this.pathObj.Y + this.startPosition.offset.y));
            this.startPosition.WorldPosition = this.pathObj.Position2DAs3D;
            this.startPosition.cameraPosition = UIManager.Current.PlayIxtarexCamera.WorldToScreenPoint(this.startPosition.WorldPosition);

            this.Init();
        }

        private void Vfx_RemovedFromStage(object sender, EventArgs e)
        {
            
        }

        internal void Init()
        {
            
        }
    }
}
