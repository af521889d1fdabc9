/*
 * Drives the narrative camera from touch input. ActivateCamera picks or creates a target camera,
 * attaches the NarrativeCameraDolly that holds the limits, parents the camera under a shared
 * "CameraParent" object and creates the input hook once. Touch moves rotate that parent, pinch
 * samples change ZoomPercetage and through it the computed field of view, and dolly percentages
 * map to a rotation angle. While activated, changes to pan, zoom or dolly properties mark the
 * dolly dirty, and a camera this class created itself is disposed when the component stops.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.InputManager;
using Ixtarex.Engine.UI.Diagnostics;
using System;


namespace Game.Narrative
{
	public class NarrativeCamera : Component, IFastAccess
	{
		private float currentDollyRotationDegrees;
		private float cameraFov;
		/// <summary>
		/// Pinch start distance; 0 means no start sample is pending, and UpdatePinchZoom then
		/// changes nothing.
		/// </summary>
		private float pinchZoomLastDistance;
		private NarrativeCameraDolly narrativeCameraDolly;
		private InputHook inputHook;
		/// <summary>
		/// Set when this component made TargetCamera, so OnStop knows to dispose of it.
		/// </summary>
		private bool selfCreatedTargetCamera;
		private bool activated;
		private GameObject cameraParent;
		private const string cameraParentname = "CameraParent";
		private const float defaultMaxPanDistance = 10f;
		private const float defaultZoomRange = 2f;
		private const float defaultDollyRangeDegrees = 30f;
		public float FOV
		{
			private get;
			set;
		}
		private bool canPan;
		public float DefaultZoomPercentage
		{
			private get;
			set;
		}

		public float DollyPercentage
		{
			get;
			private set;
		}

		public float ZoomPercetage
		{
			get;
			private set;
		}

		protected override void OnCreate()
		{
			PropertyChanged += NarrativeCamera_PropertyChanged;
			AppLifecycle.ApplicationWindowFocusLost += Instance_AppFocusLost;
		}

		public void ActivateCamera(NarrativeCameraDolly cameraDolly)
		{
			// && binds tighter than ||: a new camera is made when there is none, or when the
			// target is the main camera and was not made here.
			if (TargetCamera == null ||
				TargetCamera == World.MainCamera &&
				!selfCreatedTargetCamera)
			{
				selfCreatedTargetCamera = true;
				TargetCamera = GameObjectLogic.CreateMainCamera("cinematiccamera");
			}

			narrativeCameraDolly = cameraDolly;
			activated = true;
			if (TargetCamera != null)
			{
				InitCamera();
			}
		}

		private void InitCamera()
		{
			CameraComponent targetCamera = TargetCamera;
			targetCamera.FOV = FOV;
			// The FOV is written and then read back, so FOV and cameraFov hold the value the
			// camera actually keeps.
			FOV = cameraFov = targetCamera.FOV;
			targetCamera.GameObject.AddComponent(narrativeCameraDolly);

			SetupCameraParent();

			Viewport viewport = targetCamera.Viewport;
			// The hook is created only once; PanSpeed and ZoomSensitivity are set to 1 at that
			// moment, replacing any earlier value, and later activations leave them alone.
			if (inputHook == null)
			{
				inputHook = new InputHook(this, new InputConstraint(viewport.X, viewport.Y, viewport.Width, viewport.Height));
				PanSpeed = 1f;
				ZoomSensitivity = 1f;
			}
		}

		private void SetupCameraParent()
		{
			World world = World;
			CameraComponent mainCamera = World.MainCamera;

			// An existing CameraParent anywhere under the root is reused, so repeated activations
			// share one parent.
			cameraParent = world.Root.Find("CameraParent", true);
			if (cameraParent == null)
			{
				cameraParent = GameObject.CreateInstance("CameraParent");
			}

			// When the target is the UI stage camera, the world's main camera is attached to the
			// parent instead.
			if (TargetCamera == FlashHelper.UIStage3D.Camera)
			{
				cameraParent.AddComponent(mainCamera);
			}
			else
			{
				cameraParent.AddComponent(TargetCamera);
			}
		}

		public void DeactivateCamera()
		{
			// With activated false, touch events are ignored and property changes no longer dirty
			// the dolly.
			activated = false;
			if (TargetCamera != null)
			{
				TargetCamera.GameObject.RemoveComponent(narrativeCameraDolly);
			}
		}

		public override void OnActivate()
		{
			if (CurrentPanOffset == null)
			{
				CurrentPanOffset = new Vector2();
			}
			// Reactivation happens only if activated is still set, reusing the dolly from the last
			// ActivateCamera call.
			if (activated)
			{
				ActivateCamera(narrativeCameraDolly);
			}
		}

		public override void OnDeactivate()
		{
			DeactivateCamera();
			ResetCamera();
		}

		public override void OnStop()
		{
			// Only a camera created in ActivateCamera is disposed; a camera supplied from
			// elsewhere is left alone.
			if (selfCreatedTargetCamera)
			{
				TargetCamera.GameObject.Dispose();
				TargetCamera = null;
				selfCreatedTargetCamera = false;
			}
		}

		public void UpdateZoom(float percentage)
		{
			// Example: FOV 60 with ZoomRange 2 at 0.5 gives cameraFov 61; only cameraFov changes
			// here, not ZoomPercetage or the camera itself.
			cameraFov = Interpolation.Lerp(FOV, FOV + narrativeCameraDolly.ZoomRange, percentage);
		}

		public void UpdateDolly(float percentage)
		{
			DollyPercentage = percentage;
			// With the default 30 degree range, 0.5 gives 15 degrees, the middle of the range.
			currentDollyRotationDegrees = Interpolation.Lerp(0, narrativeCameraDolly.DollyMaxRangeDegrees, percentage);
			narrativeCameraDolly.SetDirty();
		}

		public void SetFromPhotoData(NarrativePhotoData photoData)
		{
			UpdateZoom(ZoomPercetage = photoData.CameraZoomPercentage);
			UpdateDolly(DollyPercentage = photoData.CameraDollyPercentage);
			// Clears any pending pinch so a gesture in progress does not apply on top of the
			// photo's zoom.
			pinchZoomLastDistance = 0f;
			CurrentPanOffset = photoData.CameraPanOffset;
		}

		public void ProcessTouchEvent(object sender, TouchPadEvent touchEvent)
		{
			if (activated)
			{
				switch (touchEvent.touchPadEvent)
				{
					case TouchPadEvent.EventType.NEW_MOVE:
						UpdatePanning(touchEvent.delta);
						break;
					case TouchPadEvent.EventType.NEW_PINCHZOOM_1:
						// The first pinch sample records the starting distance; the second applies
						// it and clears it, so each zoom step needs a fresh first sample.
						ResetPinchZoom();
						pinchZoomLastDistance = touchEvent.pinchDistance2;
						break;
					case TouchPadEvent.EventType.NEW_PINCHZOOM_2:
						UpdatePinchZoom();
						break;
					case TouchPadEvent.EventType.END:
					case TouchPadEvent.EventType.EXIT:
						ResetPinchZoom();
						// On end or exit the pinch is cleared and the pending 500 ms failsafe
						// reset is unregistered.
						FastTimer.UnregisterCall_0(500.0, (object x) =>
						{
							PinchZoomFailsafeReset();
						}, this);
						break;
				}
			}
		}

		public void ResetCamera()
		{
			// Restores the base FOV, centres the dolly at 0.5 and zeroes the pan offset;
			// TargetCamera must exist here.
			cameraFov = TargetCamera.FOV = FOV;
			UpdateDolly(0.5f);
			DollyPercentage = 0.5f;
			ResetPinchZoom();
			CurrentPanOffset = new Vector2();
		}

		private void MoveOnSphere(Angle yaw, Angle pitch, GameObject go)
		{
			// Builds the rotation from identity on each call, so the parent's world rotation
			// reflects only this delta: yaw about world Up, then pitch about an axis made from two
			// cross products of Up and the yawed forward.
			Quaternion quaternion = Quaternion.RotateAroundAxis(Quaternion.Identity, Vector3.Up, yaw);
			Vector3 forward = Quaternion.RotateVector(Vector3.Forward, quaternion);
			quaternion = Quaternion.RotateAroundAxis(quaternion, Vector3.Cross(Vector3.Cross(Vector3.Up, forward), forward), pitch);
			go.WorldRotation = quaternion;
		}

		private void PinchZoomFailsafeReset()
		{
			ResetPinchZoom();
		}

		private void UpdatePanning(Vector2 deltaMovement)
		{
			if (deltaMovement.AsNormalized() != Vector2.Zero)
			{
				// Moves longer than one inch are reported as fast pans and shorter ones as slow; a
				// zero move reports idle and does not rotate.
				if (FlashHelper.PixelsToInches(deltaMovement.Length) > 1f)
				{
					EventHelper.TouchPadEvent(this, "containerTouchPad", 0f, 0f, "fastpan");
				}
				else
				{
					EventHelper.TouchPadEvent(this, "containerTouchPad", 0f, 0f, "slowpan");
				}
				// X is negated so the yaw turns against the drag; the scaled deltas are cast to
				// byte for Angle.FromByte.
				MoveOnSphere(Angle.FromByte((byte)((0f - deltaMovement.X) * PanSpeed)), Angle.FromByte((byte)(deltaMovement.Y * PanSpeed)), cameraParent);
			}
			else
			{
				EventHelper.TouchPadEvent(this, "containerTouchPad", 0f, 0f, "idle");
			}
		}

		private void ResetPinchZoom()
		{
			pinchZoomLastDistance = 0f;
		}

		private void UpdatePinchZoom()
		{
			if (pinchZoomLastDistance != 0f)
			{
				float separation = pinchZoomLastDistance;

				if (TargetCamera.Viewport != null)
				{
					// Dividing by the viewport width turns the separation into a fraction of the
					// screen.
					separation /= TargetCamera.Viewport.Width;
				}

				const float kZoomRange = 8f;
				const float kMaxZoom = 2f;
				const float kMagicDivider = kZoomRange * kMaxZoom * 100;

				// The divider is 8 * 2 * 100 = 1600. Example: a last distance of 400 on an 800
				// wide viewport gives 0.5; with PinchSeparation 0.3 the clamped gap is 0.2, so
				// ZoomPercetage drops by (0.5 - 0.2) / 1600 = 0.0001875 at sensitivity 1.
				UpdateZoom(ZoomPercetage -= ZoomSensitivity * ( ( separation - MathExtensions.Clamp(Math.Abs(separation - TouchPadEvent.PinchSeparation), 0f, kZoomRange) ) / kMagicDivider ));
			}
			pinchZoomLastDistance = 0f;
		}

		private void NarrativeCamera_PropertyChanged(Component sender, string propertyName)
		{
			bool targetCameraChanged = false;
			// Pan, zoom and dolly property names mark the dolly dirty only while activated; a
			// TargetCamera change resets the pan offset and the dolly limits to the defaults of
			// 10, 2 and 30.
			if (!(propertyName == "CurrentPanOffset"))
			{
				if (!(propertyName == "ZoomPercentage"))
				{
					if (!(propertyName == "DollyPercentage"))
					{
						if (propertyName == "TargetCamera")
						{
							targetCameraChanged = true;
						}
					}
					else if (activated)
					{
						narrativeCameraDolly.SetDirty();
					}
				}
				else if (activated)
				{
					narrativeCameraDolly.SetDirty();
				}
			}
			else if (activated)
			{
				narrativeCameraDolly.SetDirty();
			}
			if (targetCameraChanged)
			{
				CurrentPanOffset = new Vector2();
				narrativeCameraDolly.DollyMaxRangeDegrees = defaultDollyRangeDegrees;
				narrativeCameraDolly.MaxPanDistance = defaultMaxPanDistance;
				narrativeCameraDolly.ZoomRange = defaultZoomRange;
			}
		}

		public Vector2 CurrentPanOffset
		{
			get;
			private set;
		}

		/// <summary>
		/// These return the defaults directly, independent of the values stored on the dolly.
		/// </summary>
		private float MaxPanDistance
		{
			get
			{
				return defaultMaxPanDistance;
			}
		}

		private float ZoomRange
		{
			get
			{
				return defaultZoomRange;
			}
		}

		private float DollyRangeDegrees
		{
			get
			{
				return defaultDollyRangeDegrees;
			}
		}

		public float PanSpeed
		{
			private get;
			set;
		}

		public float ZoomSensitivity
		{
			private get;
			set;
		}

		private void Instance_AppFocusLost()
		{
			ResetPinchZoom();
		}
		public CameraComponent TargetCamera
		{
			get;
			private set;
		}

		/// <summary>
		/// Debug hook that resets the camera of the narrative singleton.
		/// </summary>
		[Debug("Debug")]
		public static void ResetCameraPhotoShoot()
		{
			Singleton<NarrativeMode>.Instance.Narrative.NarrativeCamera.ResetCamera();
		}
	}
}
