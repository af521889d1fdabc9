/*
 * Recognises tap and hold for one touch point on a target at a time. A TouchBegin on the target
 * starts stage-wide capture and a per-frame ticker. The ticker raises Hold once the press outlasts
 * the configured minimum tap time, while each move records the greatest distance from the target's
 * origin. When that same point is released, a Tap is raised if no Hold fired and that distance
 * stayed under the maximum swipe distance, and capture then stops.
 */
using System;

using Ixtarex;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Input
{
	partial class GestureTracker : InputHandler
	{
		private float startTime;
		private float greatestDisplacement;
		/// <summary>
		/// Only events with this touch point ID are counted; events for other IDs are ignored until
		/// capture stops.
		/// </summary>
		private int touchID;

		private bool isTrackingInputs;

		private bool isUpdating;

		private InteractiveObject currentTouchTarget;

		private bool hasDispatchedHold;

		private bool isTouchDown;

		private GestureConfiguration config;

		#region Properties
		public GestureConfiguration Configuration
		{
			get { return config; }
			set { config = value; }
		}
		#endregion

		#region Events

		public event GestureEventHandler Tap;
		public event GestureEventHandler SingleTap;
		public event GestureEventHandler DoubleTap;
		public event GestureEventHandler Swipe;
		public event GestureEventHandler Hold;
		#endregion


		internal override void InitializeInputHandlers()
		{
			target.TouchBegin += Target_TouchBegin;

			isTrackingInputs = false;
		}

		internal override void RemoveInputHandlers()
		{
			target.TouchBegin -= Target_TouchBegin;
			stage.CaptureTouchEnd -= Stage_CaptureTouchEnd;
			stage.CaptureTouchMove -= Stage_CaptureTouchMove;
		}

		#region Kill
		public override void Kill()
		{
			if (target != null)
			{
				if (isTrackingInputs == true)
				{
					StopTrackingInput();
				}
				StopTickerUpdate();
				RemoveInputHandlers();
				DereferenceTarget();
			}
		}
		#endregion

		/// <summary>
		/// Presses that arrive while a touch is already tracked are ignored, so only the first
		/// finger counts.
		/// </summary>
		private void Target_TouchBegin(object sender, TouchEventArgs touchEvent)
		{
			if (isTrackingInputs == false)
			{
				StartTrackingInput();
				touchID = touchEvent.TouchPointID;
				currentTouchTarget = target;
				startTime = currentTimeSeconds;
				greatestDisplacement = 0;
				hasDispatchedHold = false;
				isTouchDown = true;
				StartTickerUpdate();
			}
		}

		private void StartTrackingInput()
		{
			stage.CaptureTouchEnd += Stage_CaptureTouchEnd;
			stage.CaptureTouchMove += Stage_CaptureTouchMove;
			stage.CapturedTouch += Stage_CapturedTouch;
			isTrackingInputs = true;
		}

		private void StopTrackingInput()
		{
			StopTickerUpdate();

			stage.CaptureTouchEnd -= Stage_CaptureTouchEnd;
			stage.CaptureTouchMove -= Stage_CaptureTouchMove;
			stage.CapturedTouch -= Stage_CapturedTouch;

			isTrackingInputs = false;
		}

		private void StartTickerUpdate()
		{
			if (isUpdating == false)
			{
				this.AddUpdateHandler(TickerUpdate);

				isUpdating = true;
			}
		}

		private void StopTickerUpdate()
		{
			if (isUpdating == true)
			{
				this.RemoveUpdateHandler(TickerUpdate);

				isUpdating = false;
			}
		}
		#region Stage Event Handlers

		private void Stage_CaptureTouchMove(object sender, TouchEventArgs touchEvent)
		{
			if(touchEvent.TouchPointID != touchID)
			{
				return;
			}

			// Distance is measured from the target's local origin in stage space, not from where
			// the press began.
			if( greatestDisplacement < Vector2.Distance(currentTouchTarget.LocalToGlobal(Vector2.zero), new Vector2(touchEvent.StageX, touchEvent.StageY)) )
			{
				greatestDisplacement = Vector2.Distance(currentTouchTarget.LocalToGlobal(Vector2.zero), new Vector2(touchEvent.StageX, touchEvent.StageY));
			}
		}

		private void TickerUpdate(object sender, EventArgs e)
		{
			// Hold fires at most once per press, and only while the touch is still down. With
			// MinimumTapTime 0.5 and a press at 10.0 s, it fires on the first tick after 10.5 s.
			if( isTouchDown == true && hasDispatchedHold == false && currentTimeSeconds - startTime > config.MinimumTapTime )
			{
				hasDispatchedHold = true;
				DispatchGesture(GestureEventArgs.EventType.Hold, new TouchEventArgs(null));
			}
		}

		private void Stage_CaptureTouchEnd( object sender, TouchEventArgs touchEvent )
		{
			if(touchEvent.TouchPointID != touchID)
			{
				return;
			}

			// A press that already produced Hold never produces Tap.
			if (hasDispatchedHold == false)
			{
				if (greatestDisplacement < config.MaximumSwipeDistance)
				{
					DispatchGesture(GestureEventArgs.EventType.Tap, touchEvent);
				}
			}

			// Capture ends on this point's release whether or not a gesture fired.
			StopTrackingInput();
		}

		private void Stage_CapturedTouch( object sender, TouchEventArgs touchEvent )
		{
			if(touchEvent.TouchPointID == touchID)
			{
				// Once the touch is captured elsewhere it no longer counts as down, so Hold cannot
				// fire afterwards.
				isTouchDown = false;
			}
		}

		#endregion

		private void DispatchGesture(GestureEventArgs.EventType type, TouchEventArgs touchEvent)
		{
			GestureEventArgs args = new GestureEventArgs(type, currentTouchTarget, greatestDisplacement, (firstTouchTimeSeconds - lastTouchTimeSeconds));

			args.StageX = touchEvent.StageX;
			args.StageY = touchEvent.StageY;
			args.LocalX = currentTouchTarget.GlobalToLocal(new Vector2(touchEvent.StageX, touchEvent.StageY)).x;
			args.LocalY = currentTouchTarget.GlobalToLocal(new Vector2(touchEvent.StageX, touchEvent.StageY)).y;

			// Only Tap and Hold are raised here; other event types do nothing.
			switch(type)
			{
				case GestureEventArgs.EventType.Tap:
					if (Tap != null )
					{
						this.Tap(this, args);
					}
					break;
				case GestureEventArgs.EventType.Hold:
					if (Hold != null )
					{
						this.Hold(this, args);
					}
					break;
				default:
					break;
			}
		}
	}
}
