/*
 * Turns touches on one target display object into position, rotation and scale updates, and into
 * tap and hold gestures. SetTarget builds two Touch handlers and a GestureTracker. The first
 * Touch's Down, Move, Up and End events drive the handlers below, which map stage points into
 * coordSpace and feed them to one Touch or the other depending on how many touches are in use.
 * After a throw, the per-frame UpdateTransform keeps writing the first Touch's destination to the
 * target until firstTouch.Move() returns false, then raises End. Most properties read through to
 * the first Touch, so they need a target to have been set.
 */
using System;
using System.ComponentModel;

using Ixtarex;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.Vectoring;

namespace Ixtarex.Engine.UI.Input
{
	public partial class GestureDetector : InputHandler
	{
		/// <summary>
		/// SetTarget creates this anew and DereferenceTarget nulls it; most properties and handlers
		/// use it without a null check, so they only work while a target is set.
		/// </summary>
		private Touch firstTouch;
		/// <summary>
		/// Holds the other finger's coordinates while more than one touch is in use; OnTouchUp and
		/// OnTouchEnd deactivate it.
		/// </summary>
		private Touch secondTouch;

		// Gesture Members
		private GestureTracker gestureTracker;

		// Update Members
		private bool isUpdating;
		/// <summary>
		/// Stop sets this; while it is true OnTouchMove and OnTouchUp do nothing, and OnTouchDown
		/// clears it only when the first touch reports one touch in use.
		/// </summary>
		private bool isStopped;

		private float smoothing;
		private float friction;

		#region Properties

		public GestureConfiguration GestureConfiguration
		{
			get
			{
				return gestureTracker.Configuration;
			}
			set
			{
				gestureTracker.Configuration = value;
			}
		}

		public float Smoothing
		{
			get
			{
				return smoothing;
			}
			set
			{
				// Values outside 0 to 1 are dropped without error and the previous smoothing
				// stays; an accepted value is also pushed to the first touch, which must exist.
				if (value != null && value >= 0 && value <= 1)
				{
					smoothing = value;
					firstTouch.Smoothing = value;
				}
			}
		}

		public float Friction
		{
			get
			{
				return friction;
			}
			set
			{
				// Same 0 to 1 rule as Smoothing. Touch.Update reads the value: with 1 it adds no
				// velocity share to the destination (k = 0), and with 0 it adds the full velocity
				// each tick.
				if (value != null && value >= 0 && value <= 1)
				{
					friction = value;
					firstTouch.Friction = value;
				}
			}
		}

		public override bool StopTouchEventsPropagation
		{
			get
			{
				return stopTouchEventsPropagation;
			}
			set
			{
				if (value != null)
				{
					stopTouchEventsPropagation = value;
				}
			}
		}

		public override bool LockXAxis
		{
			get
			{
				return firstTouch.LockXAxis;
			}
			set
			{
				if (value != null)
				{
					firstTouch.LockXAxis = value;
				}
			}
		}

		public override bool LockYAxis
		{
			get
			{
				return firstTouch.LockYAxis;
			}
			set
			{
				if (value != null)
				{
					firstTouch.LockYAxis = value;
				}
			}
		}

		[Browsable(false)]
		public float Dx
		{
			get
			{
				return firstTouch.Dx;
			}
		}

		[Browsable(false)]
		public float Dy														
		{
			get
			{
				return firstTouch.Dy;
			}
		}

		[Browsable(false)]
		public float DeltaRotation
		{
			get
			{
				return firstTouch.DeltaRotation;
			}
		}

		[Browsable(false)]
		public float DeltaScale
		{
			get
			{
				return firstTouch.DeltaScale;
			}
		}


		[Browsable(false)]
		public float X
		{
			get
			{
				return firstTouch.X;
			}
		}


		[Browsable(false)]
		public float Y
		{
			get
			{
				return firstTouch.Y;
			}
		}

		[Browsable(false)]
		public float Rotation
		{
			get
			{
				return firstTouch.Rotation;
			}
		}

		[Browsable(false)]
		public float Scale
		{
			get
			{
				return firstTouch.Scale;
			}
		}

		[Browsable(false)]
		public float TouchsDistance
		{
			get
			{
				// Reports 0 unless exactly two touches are in use.
				return firstTouch.UsedCount == 2 ? (float)firstTouch.CurrentTouchsDistance : 0f;
			}
		}

		[Browsable(false)]
		public float BeginX
		{
			get
			{
				return firstTouch.BeginX;
			}
		}

		[Browsable(false)]
		public float BeginY
		{
			get
			{
				return firstTouch.BeginY;
			}
		}

		[Browsable(false)]
		public int UsedTouchsCount
		{
			get
			{
				return firstTouch.UsedCount;
			}
		}
		#endregion

		/*----------------------------------------------------VALUE CHANGES EVENTS--------------------------------------------------------*/

		#region Events

		public event TransformEventHandler Begin;
		public event TransformEventHandler Update;
		public event TransformEventHandler Throw;
		public event TransformEventHandler End;

		public event GestureEventHandler Tap;
		public event GestureEventHandler SingleTap;
		public event GestureEventHandler DoubleTap;
		public event GestureEventHandler Hold;
		public event GestureEventHandler Swipe;
		#endregion

		/// <summary>
		/// Tears down the old target first (the leave-stage path, then unhooking), then builds
		/// fresh touches and a fresh tracker for the new one. If the new target is already on a
		/// stage, the added-to-stage path runs at once, so handlers exist without waiting for the
		/// event; a null value leaves the detector detached.
		/// </summary>
		internal override void SetTarget(InteractiveObject value)
		{
			if (target != null && target.Stage != null)
				Target_RemovedFromStage(this, null);

			DereferenceTarget();

			target = value;

			if (value != null)
			{
				// Only the first touch raises the events this detector listens to; the second one
				// just stores coordinates.
				firstTouch = new Touch();
				firstTouch.SetTarget(target);
				firstTouch.Down += new Touch.TouchEventHandler(OnTouchDown);
				firstTouch.Move += new Touch.TouchEventHandler(OnTouchMove);
				firstTouch.Up += new Touch.TouchEventHandler(OnTouchUp);
				firstTouch.End += new Touch.TouchEventHandler(OnTouchEnd);

				secondTouch = new Touch();
				secondTouch.SetTarget(target);

				gestureTracker = new GestureTracker();
				gestureTracker.Target = target;

				gestureTracker.Tap += GestureTracker_Tap;
				gestureTracker.DoubleTap += GestureTracker_DoubleTap;
				gestureTracker.Hold += GestureTracker_Hold;
				gestureTracker.Swipe += GestureTracker_Swipe;

				if (value.Stage != null)
					Target_AddedToStage(this, null); // may add stage and "coordSpace" event handlers

				target.AddedToStage += Target_AddedToStage; // may add stage and "coordSpace" event handlers
				target.RemovedFromStage += Target_RemovedFromStage; // may remove stage and "coordSpace" event handlers
																	// - no need for appropriate event handlers, because the container always handles it
			}
		}

		private void Target_TouchBegin(object sender, TouchEventArgs touchEvent)
		{
			OnTouchDown(this, touchEvent);
		}

		#region Event Handlers

		private void OnTouchDown(object sender, TouchEventArgs e)
		{
			// A new press cancels any running inertia before the touch state changes.
			if (isUpdating)
				StopUpdate();

			// After Stop, a fresh single-touch press resets the first touch and resumes tracking.
			if (firstTouch.UsedCount == 1 && isStopped)
			{
				isStopped = false;
				firstTouch.Reset();

				target.Position = target.Position;
			}

			// Stage coordinates are mapped into coordSpace, which Target_AddedToStage defaults to
			// the target's parent, so this expects the target to be on a stage.
			Vector3 point = coordSpace.GlobalToLocal(new Vector2(e.StageX, e.StageY), true);
			float previousX = firstTouch.X;
			float previousY = firstTouch.Y;

			// With one touch in use the point goes to the first touch, otherwise to the second; a
			// locked axis skips its coordinate.
			if (firstTouch.UsedCount == 1)
			{
				if (target.LockXAxis == false)
					firstTouch.Save(point.x);
				if (target.LockYAxis == false)
					firstTouch.Save(point.y);
			}
			else
			{
				if (target.LockXAxis == false)
					secondTouch.Save(point.x);
				if (target.LockYAxis == false)
					secondTouch.Save(point.y);
			}

			// This Update event carries the position from before the press, with zero rotation and
			// scale deltas.
			if (firstTouch.Update() == true && Update != null)
			{
				Update(this, new TransformEventArgs(previousX, previousY,
					0, 0, 0, firstTouch.UsedCount == 2 ? firstTouch.CurrentTouchsDistance : 0));
			}

			// Per-frame updating is hooked before Begin is raised, so UpdateTransform is already
			// running when Begin handlers execute.
			StartUpdate();

			if (Begin != null)
			{
				Begin(this, new TransformEventArgs(point.x, point.y, firstTouch.Rotation, firstTouch.Scale,
					firstTouch.UsedCount == 2 ? (float)firstTouch.CurrentTouchsDistance : 0));
			}
		}

		private void OnTouchMove(object sender, TouchEventArgs e)
		{
			if (isStopped == false)
			{
				Vector3 point = coordSpace.GlobalToLocal(new Vector2(e.StageX, e.StageY), true);
				float previousX = firstTouch.X;
				float previousY = firstTouch.Y;


				if (firstTouch.UsedCount == 1)
				{
					if (target.LockXAxis == false)
						firstTouch.Save(point.x);
					if (target.LockYAxis == false)
						firstTouch.Save(point.y);
				}
				else
				{
					if (target.LockXAxis == false)
						secondTouch.Save(point.x);
					if (target.LockYAxis == false)
						secondTouch.Save(point.y);
				}

				// Unlike in OnTouchDown, Update here carries the first touch's rotation and scale
				// deltas.
				if (firstTouch.Update() == true && Update != null)
				{
					Update(this, new TransformEventArgs(previousX, previousY,
						firstTouch.DeltaRotation, firstTouch.DeltaScale, 0, firstTouch.UsedCount == 2 ? firstTouch.CurrentTouchsDistance : 0));
				}
			}
		}

		private void OnTouchUp(object sender, TouchEventArgs e)
		{
			if (isStopped == false)
			{
				if (firstTouch.TouchesInUse == 1)
				{
					// A release needs two distinct saved states; with fewer, nothing happens and
					// the second touch stays active.
					if (firstTouch.FirstSavedState == null || firstTouch.LastSavedState == null || firstTouch.FirstSavedState == firstTouch.LastSavedState)
						return;

					// dTime spans the first and last saved states, and anything above 5 counts as
					// a throw: states at 100 and 110 give 10 and a throw, while 100 and 103 give 3
					// and End.
					long dTime = firstTouch.LastSavedState.time - firstTouch.FirstSavedState.time;
					const float Throwing_Threshold = 5f;
					if (dTime > Throwing_Threshold)
					{
						if (isUpdating == false)
						{
							StartUpdate();
						}

						// Release velocity is scaled by the friction setting before it is
						// registered, so friction 0 registers zero.
						if (target.LockXAxis == false)
							firstTouch.RegisterReleasePoint(firstTouch.VelocityX * firstTouch.Friction);
						if (target.LockYAxis == false)
							firstTouch.RegisterReleasePoint(firstTouch.VelocityY * firstTouch.Friction);

						if (Throw != null)
							Throw(this, new TransformEventArgs(firstTouch.F_dstX, firstTouch.F_dstY,
					0, 0, 0, firstTouch.UsedCount == 2 ? firstTouch.CurrentTouchsDistance : 0));
					}
					else
					{
						firstTouch.ResetVelocity();

						if (End != null)
						{
							End(this, null);
						}
					}
				}
				else
				{
					// When a touch lifts while others remain, the first touch takes on the second
					// touch's coordinates.
					if (target.LockXAxis == false)
						firstTouch.Register(secondTouch.X);
					if (target.LockYAxis == false)
						firstTouch.Register(secondTouch.Y);
				}

				secondTouch.Deactivate();
			}
		}

		private void OnTouchEnd(object sender, TouchEventArgs e)
		{
			secondTouch.Deactivate();
		}

		#endregion

		internal override void InitializeInputHandlers()
		{
			firstTouch.InitializeInputHandlers();
			secondTouch.InitializeInputHandlers();
			// These are read back after the touches initialise, and that sets the touch's Friction
			// to 1, so the detector's Friction becomes 1 each time the target reaches a stage,
			// replacing an earlier setter value.
			smoothing = firstTouch.Smoothing;
			friction = firstTouch.Friction;
		}

		internal override void RemoveInputHandlers()
		{
			if (isUpdating)
				StopUpdate();

			firstTouch.RemoveInputHandlers();
			secondTouch.RemoveInputHandlers();
		}

		internal override void DereferenceTarget()
		{
			if (target != null)
			{
				target.AddedToStage -= Target_AddedToStage; // may remove the current handlers
				target.RemovedFromStage -= Target_RemovedFromStage; // may remove the current handlers

				// Input handlers are removed while the touches still exist, because
				// RemoveInputHandlers calls into both.
				RemoveInputHandlers();

				firstTouch = null;
				secondTouch = null;

				gestureTracker.DereferenceTarget();
				gestureTracker.Tap -= GestureTracker_Tap;
				gestureTracker.DoubleTap -= GestureTracker_DoubleTap;
				gestureTracker.Hold -= GestureTracker_Hold;
				gestureTracker.Swipe -= GestureTracker_Swipe;

				target = null;
			}
		}

		/*--------------------------------------------TIMER HANDLES---------------------------------------------*/

		private void StartUpdate()
		{
			// The isUpdating guard keeps UpdateTransform hooked to the target's EnterFrame at most
			// once.
			if (isUpdating == false)
			{
				this.AddUpdateHandler(UpdateTransform);

				isUpdating = true;
			}
		}

		private void StopUpdate()
		{
			if (isUpdating == true)
			{
				this.RemoveUpdateHandler(UpdateTransform);

				isUpdating = false;
			}
		}

		/// <summary>
		/// Runs every frame while updating. When the first touch's Move returns false, it unhooks
		/// itself and raises End, but still applies the destination on that frame.
		/// </summary>
		private void UpdateTransform(object sender = null, EventArgs e = null)
		{
			if (firstTouch.Move() == false)
			{
				StopUpdate();

				if (End != null)
					End(this, null);
			}

			// Skips the write and the Update event when the target already sits at the destination
			// on every unlocked axis and matches its rotation and scale.
			if ((firstTouch.LockXAxis == true || target.X == firstTouch.F_dstX) && (firstTouch.LockYAxis == true || target.Y == firstTouch.F_dstY) && target.Rotation == firstTouch.F_dstRotation && target.Scale == firstTouch.F_dstScale)
				return;

			// Locked axes keep the target's current coordinate; rotation and scale always come
			// from the touch.
			target.Position = new Vector3(firstTouch.LockXAxis == true ? target.X : firstTouch.F_dstX, firstTouch.LockYAxis == true ? target.Y : firstTouch.F_dstY,
				firstTouch.F_dstRotation, firstTouch.F_dstScale);

			UpdateEventArgs newUEV = new UpdateEventArgs(firstTouch.F_dstX, firstTouch.F_dstY, firstTouch.F_dstRotation, firstTouch.F_dstScale);
			if (Update != null)
				Update(this, newUEV);
		}


		/// <summary>
		/// Stops inertia, clears the first touch's velocity and raises End with null args.
		/// </summary>
		private void GestureTrackerHandler(object sender, GestureEventArgs e)
		{
			if (isUpdating)
				StopUpdate();

			firstTouch.ResetVelocity();

			if (End != null)
				End(this, null);
		}

		#region Public

		/// <summary>
		/// Freezes the detector: inertia stops and the first touch stops tracking input, and the
		/// next single-touch press undoes it.
		/// </summary>
		public void Stop()
		{
			isStopped = true;
			StopUpdate();
			firstTouch.StopTrackingInput();
		}

		#endregion

		#region Kill

		/// <summary>
		/// Kills the tracker and touches before DereferenceTarget, which still calls into them,
		/// then drops the references; without a target it does nothing.
		/// </summary>
		public override void Kill()
		{
			if (target != null)
			{
				gestureTracker.Kill();
				secondTouch.Kill();
				firstTouch.Kill();
				DereferenceTarget();

				gestureTracker = null;
				secondTouch = null;
				firstTouch = null;
			}
		}
		#endregion
	}
}
