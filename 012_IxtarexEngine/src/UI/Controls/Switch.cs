/*
 * Turns a check box into a sliding switch whose knob, bg, moves between minPos and maxPos, limits
 * that are measured from the control's own bounds. When the control is added to the stage it
 * starts listening for touches and tweens the knob to the spot matching the current state. A touch
 * first records where it landed on the knob and then listens for move and end events. Each move
 * snaps the knob to one end and can flip the state, and the end of the touch tweens the knob home
 * and stops listening.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Animation;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A CheckBox whose knob bg slides horizontally between minPos and maxPos, with its state off
	/// (knob at minPos) or on (knob at maxPos).
	/// </summary>
	public class Switch : global::Ixtarex.Engine.UI.Controls.CheckBox
	{
		protected MovieClip bg;

		/// <summary>
		/// minPos and maxPos are the x limits of the knob's position, set by EvaluateBounds from
		/// these bounds.
		/// </summary>
		protected Rectangle boundsRectangle = new Rectangle();

		protected float minPos;
		protected float maxPos;
		/// <summary>
		/// Offset between the touch point and bg.X at touch start, so dragging does not make the
		/// knob jump to the finger.
		/// </summary>
		protected float touchOffset;

		protected float padding = 2;

		/// <summary>
		/// True from touch start until touch end, so removal from the stage knows the move and end
		/// handlers are still attached.
		/// </summary>
		protected bool captureInputs;

		public Switch()
			: base()
		{
			UseCollider = true;

			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
			TouchBegin += TouchBeginHandler;

			EvaluateBounds();

			GotoFinalPosition();
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			TouchBegin -= TouchBeginHandler;

			if (captureInputs)
			{
				TouchMove -= TouchMoveHandler;
				TouchEnd -= TouchEndHandler;
			}
		}

		private void TouchBeginHandler(object sender, TouchEventArgs e)
		{
            // While uiFocus is set, input to the stage's children is switched off and the touch is
            // ignored.
            if (uiFocus != null)
            {
				this.Stage.MouseChildren = false;
                return;
            }
            else
            {
				this.Stage.MouseChildren = true;
            }

			try
			{
				// Example: a touch at local x 60 on a knob at x 50 gives touchOffset 10.
				touchOffset = GlobalToLocal(new Point((float)e.StageX, (float)e.StageY)).x - bg.X;
				captureInputs = true;
				// Runs the move logic once right away, so a tap alone can change state.
				TouchMoveHandler(sender, e);

				TouchMove += TouchMoveHandler;
				TouchEnd += TouchEndHandler;
			}
			catch (NotFiniteNumberException ) { }
		}

		private void TouchMoveHandler(object sender, TouchEventArgs e)
		{
			try
			{
				Point parentPoint = GlobalToLocal(new Point((float)e.StageX, (float)e.StageY));
				// Ratio of the knob along its track. Example: with minPos 10 and maxPos 90, a knob
				// x of 70 gives (70-10)/80 = 0.75.
				float un_etat = (parentPoint.x - touchOffset - minPos) / (maxPos - minPos);

				// Fixed ranges of the raw knob x override the ratio: above 180 and below 295
				// forces 0, while 129–180 and 295–340 force 1.
				float code_un_etat = (parentPoint.x - touchOffset);
				if (code_un_etat > 180 && code_un_etat < 295)
				{
					un_etat = 0;
				}
				else if (code_un_etat <= 180 && code_un_etat >= 129)
				{
					un_etat = 1;
				}
				else if (code_un_etat >= 295 && code_un_etat <= 340)
				{
					un_etat = 1;
				}

				un_etat = Math.Min(Math.Max(un_etat, 0), 1);

				// The ratio is clamped to 0..1 and then rounded at 0.5, so 0.75 gives 1 (on).
				un_etat = un_etat < 0.5f ? 0 : 1;

				// Only a real change of state recomputes the bounds, switches the frame and starts
				// the transition tween.
				if ((un_etat == 1) != state)
				{
					state = un_etat == 1;
					EvaluateBounds();

					if (state)
					{
						GotoAndStop("on");
					}
					else
					{
						GotoAndStop("off");
					}

					StartTransition();
				}

				{
					bg.X = un_etat * (maxPos - minPos) + minPos;
				}
			}
			catch (NotFiniteNumberException ) { }
		}

		private void TouchEndHandler(object sender, TouchEventArgs e)
		{
			captureInputs = false;
			GotoFinalPosition();

			TouchMove -= TouchMoveHandler;
			TouchEnd -= TouchEndHandler;
		}

		private void EvaluateBounds()
		{
			// The knob stays half its width plus padding away from each edge. Example: bounds X 0
			// and width 100, bg width 40, padding 2 gives minPos 22 and maxPos 78.
			boundsRectangle = GetBounds(this);

			minPos = boundsRectangle.X + padding + bg.Width / 2;
			maxPos = boundsRectangle.X + boundsRectangle.Width - padding - bg.Width / 2;
		}

		protected void GotoFinalPosition()
		{
			// Removes tweens on this before tweening bg to the end that matches the state.
			Tween.RemoveTweens(this);
			Tween.To(bg, 20, new { X = (state ? 1 : 0) * (maxPos - minPos) + minPos });
		}

		protected override void StartTransition()
		{
			GotoFinalPosition();
		}
	}
}
