/*
 * Tracks one touch point on a target and turns its motion into a destination position, with
 * velocity and friction-driven drift. StartTrackingInput hooks stage-wide move and end capture.
 * Each move for the matching ID derives velocity from the offset between destination and target
 * and then moves the destination. The end handler clears IsDown and raises End. The friction
 * Update runs per frame between StartTickUpdate and StopTickUpdate; it decays velocity and, once
 * the touch is released, pulls the destination toward it. StartTickUpdate and the move handler
 * share previousUpdateTime for velocity timing.
 */
using System;
using System.ComponentModel;
using System.Linq;

using Ixtarex;
using Ixtarex.Engine.UI.Flash.Display;


namespace Ixtarex.Engine.UI.Input
{
    class Touch : InputHandler
    {
        #region Members

        private bool isTrackingInput;

        // Update Members
        private bool isUpdating;

        private float previousUpdateTime;

        private float friction;

        /// <summary>
        /// Per-axis velocity, replaced on each matching move and decayed in Update.
        /// </summary>
        private float vx;
        private float vy;

        /// <summary>
        /// Counts moves whose new velocity equalled the previous nonzero one; Update uses this
        /// count as the speed that scales release drag.
        /// </summary>
        private float speedX;
        private float speedY;

        private bool lockX;
        private float dstX;

        private float dstY;

        private float dstRotation;

        private int id;

        #endregion

        #region Properties
        public bool IsDown { get; set; }

        [Browsable(false)]
        public bool IsActive { get; set; }

        [Browsable(false)]
        public float X
        {
            get { return dstX; }
            set { dstX = value; }
        }

        [Browsable(false)]
        public float Y
        {
            get { return dstY; }
            set { dstY = value; }
        }

        public float Smoothing { get; set; }

        public float Friction { get; set; }

        [Browsable(false)]
        public int ID
        {
            get
            {
                return id;
            }
            // Assigning an ID marks the touch active; Deactivate writes -1 to the field and clears
            // IsActive instead.
            set
            {
                IsActive = true;
                id = value;
            }
        }

        #endregion

        #region Events

        public delegate void TouchEventHandler(object sender, TouchEventArgs e);

        public event TouchEventHandler Down;
        public event TouchEventHandler Move;
        public event TouchEventHandler Up;
        public event TouchEventHandler End;
        #endregion

        #region Class Methods


        public override void Kill()
        {
            DereferenceTarget();
        }

        internal void Deactivate()
        {
            id = -1;
            IsActive = false;

            StopTrackingInput();
            StopUpdate();
        }

        /// <summary>
        /// Runs when the target reaches a stage and resets Friction to 1, replacing any value set
        /// earlier.
        /// </summary>
        internal override void InitializeInputHandlers()
        {
            IsDown = false;
            IsActive = false;
            Friction = 1f;
        }

        internal override void RemoveInputHandlers()
        {
            StopTrackingInput();
            StopUpdate();
        }

        
        internal void StartTrackingInput(object sender = null, TouchEventArgs touchEvent = null)
        {
            // The guard adds the handlers at most once; stage must already be set, which happens
            // when the target joins a stage.
            if(isTrackingInput == false)
            {
                stage.CaptureTouchMove += Stage_CaptureTouchMove;
                stage.CaptureTouchEnd += Stage_CaptureTouchEnd;

                isTrackingInput = true;
            }
        }

        internal void StopTrackingInput(object sender = null, TouchEventArgs touchEvent = null)
        {
            if (isTrackingInput == true)
            {
                stage.CaptureTouchMove -= Stage_CaptureTouchMove;
                stage.CaptureTouchEnd -= Stage_CaptureTouchEnd;

                isTrackingInput = false;
            }
        }

        private void Stage_CapturedTouch(object sender, TouchEventArgs touchEvent)
        {
            if(touchEvent.TouchPointID == id)
            {
                StopTrackingInput();
            }
        }

        internal override void DereferenceTarget()
        {
            if (target != null)
            {
                StopTrackingInput();
                StopUpdate();

                target = null;
            }
        }

        /// <summary>
        /// Copies ID, press state, destination, rotation, smoothing and friction from another
        /// touch, starting capture but stopping any friction ticks; velocity and speed counts are
        /// not copied.
        /// </summary>
        internal void TransferFrom( Touch touch )
        {
            id = touch.id;

            IsDown = touch.IsDown;

            StartTrackingInput();  // because here IsDown has already been transferred

            dstX = touch.dstX;
            dstY = touch.dstY;

            dstRotation = touch.dstRotation;

            Smoothing = touch.Smoothing;
            Friction = touch.Friction;

            StopUpdate();
        }
        #endregion

        #region Friction

        private void Update(object sender = null, EventArgs e = null)
        {

            const float MIN_COEF_OF_FRICTION = 0.1f;
            const float MAX_COEF_OF_FRICTION = 0.97f;

            // s is the friction setting, and k = 1 - s is the share of velocity added to the
            // destination each tick.
            float s = Friction;
            float k = 1 - s;

            // coefOfFriction scales from 0.1 at s = 0 to 0.97 at s = 1. At s = 0.5 it is 0.535, so vx roughly
            // halves each tick.
            float coefOfFriction = MIN_COEF_OF_FRICTION + ( MAX_COEF_OF_FRICTION - MIN_COEF_OF_FRICTION ) * s;

            vx *= coefOfFriction;

            const float MIN_SPEED_TO_CALC_FRICTION = 1;
            if( IsDown == false )
            {
                float velMagnitude = speedX;
                // This base term is 0.1 for any s, because both ends of its range are 0.1.
                float friction = MIN_COEF_OF_FRICTION + ( 0.1f - MIN_COEF_OF_FRICTION ) * s;

                // Speeds above 1 divide the term by 1 + ln(speed): speedX 3 gives 0.1 / (1 + ln 3)
                // ≈ 0.0477, then 0.0477 / 3 ≈ 0.0159 after the division below, and at a 50 ms
                // frame that is the fraction of the gap to vx closed. A speed in (0, 1] leaves 0.1
                // after that division, and zero speed gives 0.
                if( velMagnitude - MIN_SPEED_TO_CALC_FRICTION > 0 )
                {
                    friction *= 1f / ( 1 + (float)Math.Log( 1 + ( velMagnitude - MIN_SPEED_TO_CALC_FRICTION ) ) );
                }
                else
                {
                    friction *= velMagnitude;
                }

                friction = velMagnitude != 0 ? friction / velMagnitude : 0;
                // Scaled against a 50 ms frame, so a 100 ms frame doubles it; the cap at 1 keeps
                // the destination from passing vx.
                friction *= Time.DeltaTime / ( 50f / 1000f );

                friction = Math.Min( 1, friction );
                dstX += ( vx - dstX ) * friction;
            }

            // Applied whether or not the touch is down; with Friction 1 this adds nothing.
            dstX += vx * k;

            vy *= coefOfFriction;

            if( IsDown == false )
            {
                // Same computation as for the X axis, using speedY.
                float velMagnitude = speedY;
                float friction = MIN_COEF_OF_FRICTION + ( 0.1f - MIN_COEF_OF_FRICTION ) * s;

                if( velMagnitude - MIN_SPEED_TO_CALC_FRICTION > 0 )
                {
                    friction *= 1f / ( 1 + (float)Math.Log( 1 + ( velMagnitude - MIN_SPEED_TO_CALC_FRICTION ) ) );
                }
                else
                {
                    friction *= velMagnitude;
                }

                friction = velMagnitude != 0 ? friction / velMagnitude : 0;
                friction *= Time.DeltaTime / ( 50f / 1000f );

                friction = Math.Min( 1, friction );
                dstY += ( vy - dstY ) * friction;
            }
            
            dstY += vy * k;
        }

        internal void StopUpdate()
        {
            if( isUpdating == true )
            {
                StopTickUpdate();
            }
        }

        private void StartTickUpdate()
        {
            // Marks the time the move handler measures its first elapsed interval from.
            previousUpdateTime = (float)Unity.Time.RealtimeSinceStartup;

            this.AddUpdateHandler(Update);

            isUpdating = true;
        }

        private void StopTickUpdate()
        {
            this.RemoveUpdateHandler(Update);

            isUpdating = false;
        }
        #endregion

        #region EventListeners

        private void Stage_CaptureTouchMove(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.TouchPointID != id)
                return;

            const float NORMAL_FRAME_RATE = 20f;
            const float dstXScaleFactor = 1f;

            float curTime = (float)Unity.Time.RealtimeSinceStartup;
            float elapsedTime = curTime - previousUpdateTime;
            // Two moves at the same instant would divide by zero, so 0.01 s is used instead.
            if (elapsedTime == 0)
                elapsedTime = 0.01f;
            previousUpdateTime = curTime;
            // Velocity is the destination's offset from the target per second, divided by 50; it
            // is computed before the destination moves below.
            float newVx = ((dstX - target.X) / elapsedTime) / 50;
            float newVy = ((dstY - target.Y) / elapsedTime) / 50;

            if (Unity.Time.DeltaTime > 0 && Unity.Time.frameCount > 0)
            {
                const float MIN_N_FRAME_RATE = NORMAL_FRAME_RATE * 0.60f;
                const float MAX_N_FRAME_RATE = NORMAL_FRAME_RATE * 10f;

                // Normalises to a 20 fps baseline, with the frame rate clamped to 12–200: 60 fps
                // gives 20/60 = 1/3, and 10 fps clamps to 12 and gives about 1.67.
                float speedBuff = 1 / (Mathf.Clamp(Time.frameRate, MIN_N_FRAME_RATE, MAX_N_FRAME_RATE) / NORMAL_FRAME_RATE);

                newVx *= speedBuff;
                newVy *= speedBuff;
            }

            if (newVx != 0 && newVx == vx)
                speedX++;
            if (newVy != 0 && newVy == vy)
                speedY++;

            // X and Y read dstX and dstY, so each line adds the destination's current offset from
            // the target to itself.
            dstX += (X - target.X) * dstXScaleFactor;
            dstY += (Y - target.Y) * dstXScaleFactor;
            vx = newVx;
            vy = newVy;
        }

        private void Stage_CaptureTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.TouchPointID != id)
            {
                return;
            }

            // End is raised with empty args, not with the incoming event.
            TouchEventArgs args = new TouchEventArgs(null);

            if (touchEvent.TouchPointID == id)
            {
                IsDown = false;
                StopTrackingInput();
            }

            if( End != null )
            {
                End( this, args );
            }
        }
        #endregion
    }
}
