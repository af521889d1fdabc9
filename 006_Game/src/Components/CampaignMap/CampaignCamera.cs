namespace Game.Components.CampaignMap
{
    using System;
    using System.Collections.Generic;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using static Ixtarex.Engine.InputManager;
    using Vector3 = Ixtarex.Engine.Vector3;
    using Game.Scripts;
    using Game.Tutorials;

    public partial class CampaignCamera : Component, ICustomPausable, IFastAccess
    {
        private Map map;
        private InputHook inputHook;
        private List<ulong> currentTouches = new List<ulong>();

        private float pinchZoomLastDistance;
        private float zoomOvershoot;

        public float ZoomInFov { private get; set; }
        public float ZoomOutFov { private get; set; }
        public float ZoomSensitivity { private get; set; }
        public float MaxZoomOvershoot { private get; set; }
        public float ZoomOvershootResetSpeed { private get; set; }
        public float ZoomOvershootDampening { private get; set; }
        public float CameraMomentumStopThreshold { private get; set; }
        public int CameraMomentumAvgSpeeds { private get; set; }
        public float CameraMomentumDampening { private get; set; }
        public float DoubleTapTimeThreshold { private get; set; }
        public float DoubleTapMaxClickLength { private get; set; }
        public float CameraHeightCorrection_Velocity { private get; set; }
        public float CameraHeightCorrection_MaxSpeed { private get; set; }
        public float CameraHeightCorrection_Smoothing { private get; set; }
        public float UpperScreenLimit { private get; set; }
        public bool IsReady { get; private set; }
        public bool IsMainMenu { private get; set; }
        public bool IsCameraFrozen { get; private set; }
        public float DefaultZoomFov { get; private set; }
        public float DefaultNear { get; private set; }

        private bool doubleTapStarted;
        private bool isTouchMoved;
        /// <summary>
        /// Read once when the component is constructed. Later config changes do not affect it.
        /// </summary>
        private readonly float MoveThreshold = GameParameters.GetFloat("CampaignMap.Camera.DragThreshold");

        private bool cameraZoomResetAnimating;
        private float cameraZoomResetSpeed;
        private float cameraZoomResetProgress;
        private float cameraZoomResetStartValue;

        private bool cameraPositionChangedSinceHeightCorrection;

        public float currentCameraHeightOffset;
        private float targetCameraHeightOffset;
        public float cameraDefaultHeight;

        private const float panAnimationSpeed = 1f;
        private const float panEaseOutQuintAnimationSpeed = 0.5f;
        private const float zoomAnimationSpeed = 1f;

        private bool isAnimating;
        private Coroutine animationCoroutine;

        private CameraMovement currentCameraMovement;

        public event Action OnReady;
        public event Action OnCameraMoved;
        public event Action<TouchPadEvent> OnTap;
        public bool IsAnimating { private get; set; }
        public CameraComponent Camera { private set; get; }

        /// <summary>
        /// The light that casts the map's shadows; null when the map has none.
        /// </summary>
        public LightComponent ShadowMapLight { get; set; }

        private TutorialManager tutorialManager;
        private bool isCameraChanged;

        private float? previousZoomTarget;

        public bool IsControlledByCameraBrain { private get; set; }

        public override void OnStart()
        {
            Camera.Enabled = true;
        }

        public override void OnActivate()
        {
            // Do not destroy
            SetIsPersistent(true);

            // Subscribe to events
            GetOrCreate<Game.Scripts.Events.EventManager>().Create("map_created", OnMapCreated);

            // Persist in game
            SetIsPersistent(true);

            tutorialManager = GetOrCreate<TutorialManager>();
                
            // Camera defaults
            DefaultNear = Camera.Near = 0.1f;
        }

        public override void OnPostStart()
        {
            // Create input hook
            inputHook = Entity.Scene.OS.InputManager.AddHook(eInputHookPriority.TOP);

            // Enable touch events
            inputHook.IsTouchEventEnable = true;
            inputHook.IsMultiTouch = true;
            // The camera follows the touches the hook counts.
            inputHook.hook += OnInputEvent;
        }

        public override void OnUpdate()
        {
            // Nothing below runs until the camera reports ready.
            if (!IsReady) return;

            // If ZoomOvershootDampening is 0, quit early. We don't have to do any of this, and it can cause a devide by 0 error.
            if (ZoomOvershootDampening == 0)
                return;

            var deltaSec2 = GetDeltaSec();

            // Camera zoom reset
            UpdateCameraZoomReset(deltaSec2);

            // Failsafe for unresponsive camera controls, if the finger has been stationary for too long, force end the touches (we don't care about them any more).
            TouchFailsafeReset();

            // Bounce the zoom overshoot back into the zoom focus point.
            if (inputHook.GetTouchCount() == 0)
                BounceBackZoomOvershoot(deltaSec2);

            // Bounce the camera height offset back to what it was before being moved with the camera.
            UpdateCameraHeightCorrection(deltaSec2);

            // Slowly come to a stop from any zoom or panning momentum.
            UpdateCameraMomentum(deltaSec2);
        }

        public override void OnStop()
        {
            // Removes the hook added in OnPostStart.
            inputHook.Dispose();
        }

        public void AnimateTo(Vector3? lookAt, float? zoomTarget = new float?(), Action onComplete = null, bool easeOutQuint = false)
        {
            // Callers may pass null; the completion always gets a callable delegate.
            if (onComplete == null)
            {
                onComplete = () => { };
            }

            // Any running animation is stopped before a new one starts, so two coroutines never
            // drive the camera at once.
            StopAnimation();

            animationCoroutine = new Coroutine(this.AnimateToRoutine(lookAt, zoomTarget, onComplete, easeOutQuint));
            gameObject.AddComponent(animationCoroutine);
        }

        public void MoveCameraTo(Vector3 lookAt)
        {
            // This Input Hook containts all map interactions.
            if (inputHook.GetTouchCount() == 0)
                currentCameraMovement = CameraMovement.None;

            // The way from the camera to the target, turned as UpdatePanning turns it back, so the
            // camera slides over the target.
            UpdatePanning(Camera.Transform.Rotation * (lookAt - Camera.Transform.Position));
        }

        protected override void OnCreate()
        {
            // Deactivate the first camera for performance.
            Camera = Entity.GetComponentsByType<CameraComponent>()[0];

            Camera.Enabled = false;

            // Create camera component
            Camera = Entity.AttachComponent<CameraComponent>();
        }

        private void OnMapCreated(Map map)
        {
            this.map = map;

            // Focus on first node
            var lookAt = this.map.transform.GetChild(0).Position;
            MoveCameraTo(lookAt);

            // Focused on the map, the camera is ready.
            IsReady = true;
            OnReady?.Invoke();
        }

        System.Collections.Generic.IEnumerator<object> AnimateToRoutine(Vector3? lookAt, float? zoomTarget, Action onComplete, bool easeOutQuint)
		{
            // With no look-at given, the scene's look-at is kept.
            lookAt ??= Entity.Scene.Camera.LookAt;
           
            var fromLookAt = Camera.Transform.Position;
            var toLookAt = lookAt.GetValueOrDefault();

            // With neither look-at, a synthetic touch-up is sent to OnTap and the pan falls back
            // to the tutorial's paused map event tile. This needs pausedMapEvent to be set.
            if (!lookAt.HasValue)
            {
                OnTap?.Invoke(new TouchPadEvent { Type = eTouchPadEventType.TYPE_TOUCH_UP, TouchID = 46 });
                TutorialManager tutorialManager = GetOrCreate<TutorialManager>();
                toLookAt = tutorialManager.pausedMapEvent.MapTile.Transform.Position;
            }

            Vector3 delta = toLookAt - fromLookAt;

            float panSpeed;
            AnimationCurve animationCurve;
            // Only X and Y are compared and Z is ignored. A delta of (0.005, 5.004) counts as a
            // match and gives a linear pan of panAnimationSpeed. Anything else eases out over
            // panEaseOutQuintAnimationSpeed.
            if (Math.Abs(delta.X) < 0.01f && Math.Abs(delta.Y - 5) < 0.01f)
            {
                panSpeed = panAnimationSpeed;
                animationCurve = AnimationCurve.Linear;
            }
            else
            {
                panSpeed = panEaseOutQuintAnimationSpeed;
                animationCurve = AnimationCurve.EaseOutQuint;
            }

            if (!zoomTarget.HasValue)
            {
                // A null target keeps the current FOV, so the FOV interpolation below leaves the
                // zoom where it is.
                zoomTarget = Camera.FOV.Degrees;
            }

            // Runs when the position interpolation completes. The caller's callback runs before
            // FOV and look-at are snapped to their targets.
            Action onComplete2 = delegate
            {
                currentCameraMovement = CameraMovement.None;
                onComplete();

                // Always true here, because a null target was replaced above.
                if (zoomTarget.HasValue)
                {
                    Camera.FOV = Angle.FromDegrees(zoomTarget.GetValueOrDefault());
                }

                Entity.Scene.Camera.LookAt = toLookAt;
                IsAnimating = false;
            };

            InterpolationConfiguration posInterpConfig = new InterpolationConfiguration
            {
                Time = panSpeed,
                Curve = animationCurve,
                Direction = AnimationDirection.Both
            };
            Entity.Scene.Camera.InterpolateTo(posInterpConfig, toLookAt, onComplete2);

            InterpolationConfiguration fovInterpConfig = new InterpolationConfiguration
            {
                Time = zoomAnimationSpeed,
                Curve = AnimationCurve.Linear,
                Direction = AnimationDirection.Both
            };
            Camera.InterpolateFOV(fovInterpConfig, Angle.FromDegrees(zoomTarget.GetValueOrDefault()), null);

            // Reset overshoot zoom.
            if (animationCurve == AnimationCurve.EaseOutQuint)
                ResetZoom();

            animationCoroutine = new Coroutine(new List<IWaitable>
            {
                new WaitForAnimation(Entity.Scene.Camera.GetAnimationController()),
                new WaitForAnimation(Camera.GetAnimationController())
            }.GetEnumerator());

            isCameraChanged = true;

            MoveCameraTo(toLookAt);

			yield break;
		}

        private void UpdateCameraZoomReset(float deltaSec)
        {
            if (cameraZoomResetAnimating)
            {
                if (cameraZoomResetProgress < 1f)
                {
                    Angle currFov = Camera.FOV;
                    Angle targetFov = Angle.FromDegrees(cameraZoomResetStartValue);
                    // Progress advances by deltaSec * cameraZoomResetSpeed. At speed 2 and 0.1 s
                    // frames it reaches 1 after five frames, and the next frame ends the
                    // animation.
                    cameraZoomResetProgress += deltaSec * cameraZoomResetSpeed;
                    // The lerp starts from the current angle each frame, not a fixed start. It
                    // heads back to the angle captured in ResetZoom.
                    Camera.FOV = Angle.Lerp(currFov, targetFov, cameraZoomResetProgress);
                }
                else
                {
                    cameraZoomResetAnimating = false;
                }
            }
        }

        private void ResetZoom()
        {
            cameraZoomResetAnimating = true;
            cameraZoomResetProgress = 0;
            cameraZoomResetStartValue = Camera.FOV.Degrees;
            // The speed is re-read from config on every reset.
            cameraZoomResetSpeed = GameParameters.GetFloat("CampaignMap.Camera.ZoomFinalSpeed");
        }
        
		private void UpdateCameraHeightCorrection(float deltaSec, bool immediate = false)
        {
            // The target is 0 only if the camera was panned since the last correction. Otherwise
            // the target equals the current offset, so the offset holds still.
            targetCameraHeightOffset = cameraPositionChangedSinceHeightCorrection ? 0 : currentCameraHeightOffset;
            currentCameraHeightOffset = StepTo(currentCameraHeightOffset, targetCameraHeightOffset, deltaSec, immediate);

            // Only Y is rewritten. X and Z keep whatever panning set.
            Camera.Transform.Position = new Vector3(Camera.Transform.Position.X,
                cameraDefaultHeight + currentCameraHeightOffset, Camera.Transform.Position.Z);

            // Cleared every frame, so only a pan since the previous update starts pulling the
            // offset back.
            cameraPositionChangedSinceHeightCorrection = false;
            nextCorrectionDistance = 0;
        }

        /// <summary>
        /// With no finger on the map, the last drag's speed carries the camera on each frame, the
        /// dampening being the share of it kept for the next, until it falls to the stop threshold.
        /// </summary>
        private void UpdateCameraMomentum(float deltaSec)
        {
            if (currentTouches.Count > 0 || velocity.Length <= CameraMomentumStopThreshold)
                return;

            Pan(velocity);
            velocity *= CameraMomentumDampening;
        }

        // If, for whatever reason, we stuck in a state where we have stopped panning but are still receiving touches, this method forces them to end.
        private void TouchFailsafeReset()
        {
            // If there are more than 0 touches, but we haven't panned the camera within the previous n seconds...
            if (inputHook.GetTouchCount() > 0 && TimeSinceLastMove > GameParameters.GetFloat("CampaignMap.Camera.TouchPersistanceThreshold"))
            {
                new List<ulong>(currentTouches).ForEach(tID =>
                {
                    // Force a 'touch release' for every held touch
                    var fakeTouchReleaseEvent = new TouchPadEvent { Type = eTouchPadEventType.TYPE_TOUCH_UP, TouchID = tID };
                    OnTouchUp(fakeTouchReleaseEvent);
                });

                // Since all touches would have ended, zero the velocity so it doesn't keep panning.
                CalculateVelocity(new Vector2(0, 0));
            }
        }

        /// <summary>
        /// The overshoot goes back to none at its reset speed (degrees a second) divided by the
        /// dampening.
        /// </summary>
        private void BounceBackZoomOvershoot(float deltaSec)
        {
            zoomOvershoot = Math.Max(0, zoomOvershoot - ZoomOvershootResetSpeed * deltaSec / ZoomOvershootDampening);
        }

        private void OnApplicationBecomeActive()
        {
            // If there are any held touches, force end them.
            new List<ulong>(currentTouches).ForEach(tID =>
            {
                // Force a 'touch release' for every held touch
                var fakeTouchReleaseEvent = new TouchPadEvent { Type = eTouchPadEventType.TYPE_TOUCH_UP, TouchID = tID };
                OnTouchUp(fakeTouchReleaseEvent);
            });
        }

        private void UpdateZoom(float deltaDegrees)
        {
            var cameraAngleClamped = Mathf.Clamp(Camera.FOV.Degrees + deltaDegrees, ZoomInFov, ZoomOutFov);

            // The soft range narrows by the current overshoot on both ends, so a larger overshoot
            // keeps the applied angle further inside the hard limits.
            var cameraAngleSoftClamped = Mathf.Clamp(Camera.FOV.Degrees + deltaDegrees, ZoomInFov + zoomOvershoot,
                ZoomOutFov - zoomOvershoot);

            Camera.FOV = Angle.FromDegrees(cameraAngleSoftClamped);
            // The overshoot grows by the gap between the hard-clamped angle and the angle actually
            // applied, and stays within 0..MaxZoomOvershoot. With limits 30..60, overshoot 1, FOV
            // 59 and delta +4, the hard clamp gives 60 and the soft clamp gives 59, so overshoot
            // becomes 2.
            zoomOvershoot = Mathf.Clamp(zoomOvershoot + Math.Abs(cameraAngleClamped - Camera.FOV.Degrees),
                0, MaxZoomOvershoot);
        }

        private void UpdatePanning(Vector3 deltaMovement)
        {
            var cache = Quaternion.Inverse(Camera.Transform.Rotation);
                
            // Moves the delta out of camera space and zeroes its Y, so panning only slides the
            // camera horizontally. Height is left to UpdateCameraHeightCorrection.
            deltaMovement = (cache * deltaMovement).Scaled(new Vector3(1, 0, 1));
                
            Camera.Transform.Position += deltaMovement;
            lastMoveTime = DateTime.UtcNow;
            // The next UpdateCameraHeightCorrection sees this and targets an offset of 0.
            cameraPositionChangedSinceHeightCorrection = true;

            OnCameraMoved?.Invoke();
        }

        public void Pause()
        {
        }

        public void Resume()
        {
            // Both the hook's inputs and the local touch list are cleared, so touches held across
            // a pause are not resumed as live ones.
            inputHook.ResetInputs();
            currentTouches.Clear();
        }

        public void SetCameraTransformation(Vector3 position, Quaternion rotation, Angle fov = new Angle())
        {
            Camera.Transform.Position = position;
            Camera.Transform.Rotation = rotation;
            Camera.FOV = fov;
            // DefaultZoomFov always follows the FOV just applied, including the parameter default
            // when none is passed.
            DefaultZoomFov = Camera.FOV.Degrees;
        }

        public void SetCameraProperties(CameraComponent other)
        {
            Camera.FOV = other.FOV;

            Camera.OrthographicSize = other.OrthographicSize;

            // Takes the serialized transform of the other camera's object.
            Camera.Transform.SerializableTransformation = other.Transform
                .SerializableTransformation;

            Camera.ClippingFlags = other.ClippingFlags;

            Camera.CustomProjectionMatrix = other.CustomProjectionMatrix;

            Camera.Near = other.Near;

            Camera.Far = other.Far;
        }

        public void SetCameraFOV(Angle fov)
        {
            Camera.FOV = fov;
        }
        
        void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Levels not listed are ignored. Each cast unboxes, so a value boxed as another type
			// throws InvalidCastException, for example a double for a float property.
			switch (level)
			{
			case 15003:
				IsAnimating = (bool)value;
				break;
			case 15004:
				ZoomInFov = (float)value;
				break;
			case 15005:
				ZoomOutFov = (float)value;
				break;
			case 15006:
				ZoomSensitivity = (float)value;
				break;
			case 15007:
				MaxZoomOvershoot = (float)value;
				break;
			case 15008:
				ZoomOvershootResetSpeed = (float)value;
				break;
			case 15009:
				ZoomOvershootDampening = (float)value;
				break;
			case 15010:
				CameraMomentumStopThreshold = (float)value;
				break;
			case 15011:
				CameraMomentumAvgSpeeds = (int)value;
				break;
			case 15012:
				CameraMomentumDampening = (float)value;
				break;
			case 15013:
				DoubleTapTimeThreshold = (float)value;
				break;
			case 15014:
				DoubleTapMaxClickLength = (float)value;
				break;
			case 15015:
				CameraHeightCorrection_Velocity = (float)value;
				break;
			case 15016:
				CameraHeightCorrection_MaxSpeed = (float)value;
				break;
			case 15017:
				CameraHeightCorrection_Smoothing = (float)value;
				break;
			case 15018:
				UpperScreenLimit = (float)value;
				break;
			case 15019:
				IsCameraFrozen = (bool)value;
				break;
			case 15020:
				IsMainMenu = (bool)value;
				break;
			case 15021:
				DefaultZoomFov = (float)value;
				break;
			case 15022:
				DefaultNear = (float)value;
				break;
			case 15023:
				Camera = (CameraComponent)value;
				break;
			case 15024:
				OnReady = (Action)value;
				break;
			case 15025:
				OnCameraMoved = (Action)value;
				break;
			case 15026:
				OnTap = (Action<TouchPadEvent>)value;
				break;
			case 15027:
				IsControlledByCameraBrain = (bool)value;
				break;
			}
		}
		

        private Entity Entity => new Entity(gameObject);

        private DateTime lastMoveTime;
        private float nextCorrectionDistance;
        private Vector2 velocity;

        /// <summary>
        /// Seconds since the camera was last panned.
        /// </summary>
        private float TimeSinceLastMove => (float)(DateTime.UtcNow - lastMoveTime).TotalSeconds;

        /// <summary>
        /// Keeps the camera's object (or lets it go) when another scene loads.
        /// </summary>
        private void SetIsPersistent(bool persistent)
        {
            gameObject.Flags = persistent ? gameObject.Flags | GameObject.FlagsType.KeepOnLoad : gameObject.Flags & ~GameObject.FlagsType.KeepOnLoad;
        }

        /// <summary>
        /// The world's component of the type, added to the camera's object when there is none.
        /// </summary>
        private T GetOrCreate<T>() where T : Component => Game.Components.Find.First<T>() ?? gameObject.AddComponent<T>();

        private float GetDeltaSec() => (float)World.ConstantDeltaTime.Seconds;

        private void StopAnimation()
        {
            animationCoroutine?.Cancel();
            animationCoroutine = null;
        }

        /// <summary>
        /// current moved toward target by at most the height correction's top speed over the
        /// time; straight to target when immediate.
        /// </summary>
        private float StepTo(float current, float target, float deltaSec, bool immediate)
        {
            float step = CameraHeightCorrection_MaxSpeed * deltaSec;
            return immediate ? target : current + Math.Clamp(target - current, -step, step);
        }

        /// <summary>
        /// The touch ends; with no touch left the camera stops moving.
        /// </summary>
        private void OnTouchUp(TouchPadEvent touchEvent)
        {
            currentTouches.Remove(touchEvent.TouchID);
            touchPositions.Remove(touchEvent.TouchID);
            if (currentTouches.Count == 0) currentCameraMovement = CameraMovement.None;
        }

        private void CalculateVelocity(Vector2 movement)
        {
            velocity = movement;
        }

        private readonly Dictionary<ulong, Vector2> touchPositions = new Dictionary<ulong, Vector2>();
        private readonly Queue<Vector2> recentMovements = new Queue<Vector2>();
        private Vector2 touchDownPosition;

        /// <summary>
        /// A touch of the map, as the hook passes it on: a finger down stops the camera, a second
        /// one starts a pinch; the event goes on to the hooks after this one.
        /// </summary>
        private bool OnInputEvent(InputEvent inputEvent)
        {
            if (IsCameraFrozen || IsControlledByCameraBrain)
                return false;

            switch (inputEvent.Type)
            {
                case InputEventType.Touchpad_Began:
                    currentTouches.Add(inputEvent.TouchId);
                    touchPositions[inputEvent.TouchId] = touchDownPosition = inputEvent.Position;
                    isTouchMoved = false;
                    recentMovements.Clear();
                    CalculateVelocity(Vector2.Zero);
                    if (currentTouches.Count == 2)
                    {
                        currentCameraMovement = CameraMovement.Pinch;
                        pinchZoomLastDistance = PinchDistance();
                    }
                    break;
                case InputEventType.Touchpad_Moved:
                    if (touchPositions.ContainsKey(inputEvent.TouchId))
                        OnTouchMove(inputEvent.TouchId, inputEvent.Position);
                    break;
                case InputEventType.Touchpad_Ended:
                    OnTouchUp(new TouchPadEvent { Type = eTouchPadEventType.TYPE_TOUCH_UP, TouchID = inputEvent.TouchId });
                    break;
            }
            return false;
        }

        /// <summary>
        /// Two fingers zoom by how much nearer or further apart they are (further zooms in); one
        /// finger, once it has left its place by the drag threshold, drags the map along with it
        /// (a pixel a unit), and the average of its last moves is the speed it leaves the camera.
        /// </summary>
        private void OnTouchMove(ulong touchId, Vector2 position)
        {
            Vector2 movement = touchPositions[touchId] - position;
            touchPositions[touchId] = position;
            if (currentCameraMovement == CameraMovement.Pinch)
            {
                if (currentTouches.Count < 2)
                    return;
                float distance = PinchDistance();
                UpdateZoom((pinchZoomLastDistance - distance) * ZoomSensitivity);
                pinchZoomLastDistance = distance;
            }
            else if (isTouchMoved || (position - touchDownPosition).Length >= MoveThreshold)
            {
                isTouchMoved = true;
                currentCameraMovement = CameraMovement.Panning;
                Pan(movement);
                recentMovements.Enqueue(movement);
                while (recentMovements.Count > Math.Max(1, CameraMomentumAvgSpeeds))
                    recentMovements.Dequeue();
                Vector2 sum = Vector2.Zero;
                foreach (Vector2 recent in recentMovements)
                    sum += recent;
                CalculateVelocity(sum * (1f / recentMovements.Count));
            }
        }

        private float PinchDistance() => (touchPositions[currentTouches[0]] - touchPositions[currentTouches[1]]).Length;

        /// <summary>
        /// Moves the camera by a movement on the screen: right is right, up the screen is forward.
        /// </summary>
        private void Pan(Vector2 movement) => UpdatePanning(new Vector3(movement.X, 0, -movement.Y));

        private enum CameraMovement
        {
            None,
            Pinch,
            Panning
        }
    }
}
