/*
 * Gives display objects touch, focus and drag-and-drop input. Touch and focus events are raised by
 * the public Dispatch methods, and for each touch kind the capture handlers run before the
 * ordinary ones. A drag starts with BeginDragDrop, which hooks the Stage's capture move and end
 * events. Each move of the same touch point looks for the topmost object under it that allows
 * drops and sends that object Enter and Over events through DispatchEvent. The touch end delivers
 * the drop to the accepting target and unhooks the Stage. Hit tests use HitRect when one is set
 * and the base bounds otherwise.
 */
using System;
using System.ComponentModel;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public abstract partial class InteractiveObject : DisplayObject, IDraggable, IDroppable, IFastAccess
	{
		/// <summary>
		/// While false, touches pass through this object (its children can still be hit).
		/// </summary>
		[Category("Input")]
		public bool MouseEnabled { set { mouseEnabled = value; } }

		/// <summary>
		/// The area, in this object's own space, that touches hit in place of its bounds.
		/// </summary>
		[Category("Input")]
		public Rectangle HitRect { set { hitRect = value; } }

		/// <summary>
		/// Starts true, so a new object takes touches until MouseEnabled is set to false.
		/// </summary>
		internal bool mouseEnabled = true;

		protected override bool HitTestLocal(float localX, float localY)
		{
			// Rectangle.Invalid marks that no hit rect is set, and only its x is compared, so any
			// rect whose x equals Invalid.x falls back to the base bounds.
			if (hitRect.x == Rectangle.Invalid.x)
				return base.HitTestLocal(localX, localY);
			// Left and top edges are inside, right and bottom edges outside: with x 10 and width
			// 20, localX 29.9 hits and 30 misses.
			return localX >= hitRect.x && localY >= hitRect.y && localX < hitRect.x + hitRect.width && localY < hitRect.y + hitRect.height;
		}

		private bool		hitShapeVisible;
		private Rectangle	hitRect;
		protected internal Graphics	hitShape;
		private bool		allowDrop;
		private bool		isDragTarget;


		public Graphics		HitShape { get { return hitShape; } }

		[Category("Input")]
		public bool HitShapeVisible { set { hitShapeVisible = value; } }

		[Category("Input")]
		public bool AllowDrop { set { allowDrop = value; } }

		public InteractiveObject() : base()
		{
			hitShapeVisible = false;
			// Starting with Invalid makes HitTestLocal use the base bounds until a hit rect is
			// set.
			hitRect = Rectangle.Invalid;
			hitShape = null;
			allowDrop = false;
			isDragTarget = false;
			dragState = null;
		}


		public override void Dispose()
		{
			// Dropping every handler lets subscribers be collected apart from this object; the hit
			// shape is then disposed before the base class cleans up.
			CaptureTouchBegin = null;
			TouchBegin = null;

			CaptureTouchMove = null;
			TouchMove = null;

			CaptureTouchEnd = null;
			TouchEnd = null;

			CaptureTouchTap = null;
			TouchTap = null;

			CaptureTouchHold = null;
			TouchHold = null;

			CaptureTouchOver = null;
			TouchOver = null;

			CaptureTouchOut = null;
			TouchOut = null;

			FocusIn = null;
			FocusOut = null;

			DragEnter = null;
			DragLeave = null;
			DragOver = null;
			DragDrop = null;
			DragCancel = null;

			if (hitShape != null)
			{
				hitShape.Dispose();
				hitShape = null;
			}

			base.Dispose();
		}

		#region Touch Events
		#region Touch Begin
		/// <summary>
		/// The empty delegate keeps the event non-null, so the Dispatch methods can invoke it
		/// without a check while nobody has subscribed.
		/// </summary>
		public event TouchEventHandler CaptureTouchBegin = delegate { };

		public event TouchEventHandler TouchBegin = delegate { };

		/**
		* @internal
		*/
		public void DispatchBeginTouch(TouchEventArgs touchEvent)
		{
			// Capture handlers run first with the same event args, so they see the touch before
			// the ordinary TouchBegin handlers do.
			CaptureTouchBegin(this, touchEvent);
			TouchBegin(this, touchEvent);
		}
		#endregion

		#region Touch End
		public event TouchEventHandler CaptureTouchEnd = delegate { };

		public event TouchEventHandler TouchEnd = delegate { };

		/**
		* @internal
		*/
		public void DispatchTouchEnd(TouchEventArgs touchEvent)
		{
			CaptureTouchEnd(this, touchEvent);
			TouchEnd(this, touchEvent);
		}
		#endregion

		#region Touch Move
		public event TouchEventHandler CaptureTouchMove = delegate { };

		public event TouchEventHandler TouchMove = delegate { };

		/**
		* @internal
		*/
		public void DispatchTouchMove(TouchEventArgs touchEvent)
		{
			CaptureTouchMove(this, touchEvent);
			TouchMove(this, touchEvent);
		}
		#endregion

		#region Touch Click
		public event TouchEventHandler CaptureTouchTap = delegate { };

		public event TouchEventHandler TouchTap = delegate { };

		/**
		* @internal
		*/
		public void DispatchTouchTap(TouchEventArgs touchEvent)
		{
			CaptureTouchTap(this, touchEvent);
			TouchTap(this, touchEvent);
		}
		#endregion

		#region Touch Hold
		public event TouchEventHandler CaptureTouchHold = delegate { };

		public event TouchEventHandler TouchHold = delegate { };

		/**
		* @internal
		*/
		public void DispatchTouchHold(TouchEventArgs touchEvent)
		{
			CaptureTouchHold(this, touchEvent);
			TouchHold(this, touchEvent);
		}
		#endregion

		#region Touch Over
		public event TouchEventHandler CaptureTouchOver = delegate { };

		public event TouchEventHandler TouchOver = delegate { };

		/**
		* @internal
		*/
		public void DispatchTouchOver(TouchEventArgs touchEvent)
		{
			CaptureTouchOver(this, touchEvent);
			TouchOver(this, touchEvent);
		}
		#endregion

		#region Touch Out
		public event TouchEventHandler CaptureTouchOut = delegate { };

		public event TouchEventHandler TouchOut = delegate { };

		/**
		* @internal
		*/
		public void DispatchTouchOut(TouchEventArgs touchEvent)
		{
			CaptureTouchOut(this, touchEvent);
			TouchOut(this, touchEvent);
		}
		#endregion
		#endregion

		#region Keyboard Events
		#region FocusIn
		/*
		 * Called when this component enters the Focused state.
		 */
		public event FocusEventHandler FocusIn = delegate { };
		/**
		 * @internal
		 */
		public void DispatchFocusIn(FocusEventArgs focusEvent)
		{
			FocusIn(this, focusEvent);
		}
		#endregion

		#region FocusOut
		/*
		 * Called when this component exits the Focused state.
		 */
		public event FocusEventHandler FocusOut = delegate { };
		/**
		 * @internal
		 */
		public void DispatchFocusOut(FocusEventArgs focusEvent)
		{
			FocusOut(this, focusEvent);
		}
		#endregion
		#endregion

		#region DRAG-DROP
		//////////////////////////////////////////////////////////////////////

		#region Drag-Drop Protected Fields and Properties
		private class DragState
		{
			/// <summary>
			/// Only moves and ends of this touch point drive the drag; other touch points are
			/// ignored.
			/// </summary>
			public int touchID;
			/// <summary>
			/// Global position of the latest move, read by SearchForDropTarget.
			/// </summary>
			public Vector2 position;
			public object data;
			/// <summary>
			/// The target that last accepted the drag by calling PreventDefault on Over; null while
			/// none has.
			/// </summary>
			public InteractiveObject currentDropTarget;
		}
		private DragState dragState;
		#endregion
		#region Drag-Drop Events sent from starting point

		public void BeginDragDrop(TouchEventArgs touchEvent, object data)
		{
			// stabilim starea curenta
			dragState = new DragState();
			dragState.touchID = touchEvent.TouchPointID;
			dragState.data = data;
			dragState.currentDropTarget = null;
			
			// capturam toate evenimentele de TOUCH & CLICK
			// mutarea
			Stage.CaptureTouchMove += Stage_CaptureTouchMove;
			// final
			Stage.CaptureTouchEnd += Stage_CaptureTouchEnd;

			this.RemovedFromStage += InteractiveObject_RemovedFromStage;
		}

		private void InteractiveObject_RemovedFromStage(object sender, System.EventArgs e)
		{
		}

		public void EndDragDrop()
		{
			// Only the Stage handlers are removed here; the drag state is left as it was.
			Stage.CaptureTouchMove -= Stage_CaptureTouchMove;
			Stage.CaptureTouchEnd -= Stage_CaptureTouchEnd;
		}

		#endregion

		#region Drag-Drop Events Received on drop target

		/// <summary>
		/// Unlike the touch events these start null, so the On methods check before raising them.
		/// </summary>
		public event DragEventHandler DragEnter;
		public event DragEventHandler DragLeave;
		public event DragEventHandler DragOver;
		public event DragEventHandler DragDrop;

		public event DragEventHandler DragCancel;//!!! new functionality

		#endregion
		#region

		private void Stage_CaptureTouchMove(object sender, TouchEventArgs touchEvent)
		{
			// Moves of other touch points leave the drag untouched.
			if (dragState.touchID != touchEvent.TouchPointID)
				return;

			// find potential drop target
			dragState.position = touchEvent.GlobalPosition;
			InteractiveObject locatedTarget = SearchForDropTarget();

			DragEventArgs dragEvent;

			if (locatedTarget != null)
			{
				// Enter is sent only while no target is current, so a move straight from one
				// accepting target to another gives the new one Over without Enter.
				if (dragState.currentDropTarget == null)
				{
					dragEvent = DragEventArgs.CreateDragEnterEvent(
						this, (DragEventArgs.SEntities.DragData)dragState.data,
						locatedTarget, locatedTarget.GlobalToLocal(touchEvent.GlobalPosition));

					locatedTarget.DispatchEvent(dragEvent);
				}

				dragEvent = DragEventArgs.CreateDragOverEvent(
						this, (DragEventArgs.SEntities.DragData)dragState.data,
						locatedTarget, locatedTarget.GlobalToLocal(touchEvent.GlobalPosition));
				
				locatedTarget.DispatchEvent(dragEvent);

				// A target accepts by calling PreventDefault in its Over handler; only then does
				// it become current, after a different former target has been sent an event from
				// CreateDragEvent.
				if (dragEvent.PreventDefaultTriggered)
				{
					if (dragState.currentDropTarget != null && dragState.currentDropTarget != locatedTarget)
					{
						dragEvent = DragEventArgs.CreateDragEvent(
								this, (DragEventArgs.SEntities.DragData)dragState.data,
								dragState.currentDropTarget, null, dragState.currentDropTarget.GlobalToLocal(touchEvent.GlobalPosition));

						dragState.currentDropTarget.DispatchEvent(dragEvent);
					}
					dragState.currentDropTarget = locatedTarget;
					return;
				}
			}

			// Reached when nothing allowing drops is under the touch or the target did not accept;
			// the former target, if any, gets an event from CreateDragEvent.
			if (dragState.currentDropTarget != null)
			{
				dragEvent = DragEventArgs.CreateDragEvent(
						this, (DragEventArgs.SEntities.DragData)dragState.data,
						dragState.currentDropTarget, null, dragState.currentDropTarget.GlobalToLocal(touchEvent.GlobalPosition));

				dragState.currentDropTarget.DispatchEvent(dragEvent);
			}
			// No target is current after a refusal or when nothing is under the touch.
			dragState.currentDropTarget = null;
		}

		/// <summary>
		/// The drop is delivered only when a target is current; the Stage handlers are removed
		/// in either case.
		/// </summary>
		private void Stage_CaptureTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			if (dragState.touchID != touchEvent.TouchPointID)
				return;
			
			// The drop goes straight to OnDragDrop, not through DispatchEvent, with the touch
			// converted into the target's local coordinates.
			if (dragState.currentDropTarget != null)
			{
				IDroppable droppableTarget = dragState.currentDropTarget;
				if (droppableTarget != null)
					droppableTarget.OnDragDrop(new DragEventArgs( this, dragState.data, 
						dragState.currentDropTarget, null,
						dragState.currentDropTarget.GlobalToLocal(touchEvent.GlobalPosition)));
			}
			// Runs whether or not a drop was delivered, so a drag released over nothing still
			// unhooks the Stage.
			EndDragDrop();
		}

		#endregion

		/// <summary>
		/// The topmost object under the drag that allows drops, this object excepted.
		/// </summary>
		private InteractiveObject SearchForDropTarget()
		{
			// Walks from the deepest hit object up through its parents, so a child that doesn't
			// allow drops passes the drag to an ancestor that does. This object is skipped so it
			// can't be its own target, and a missing Stage gives null.
			for (var hit = Stage?.HitTestPoint(dragState.position.x, dragState.position.y); hit != null; hit = hit.Parent)
			{
				if (hit != this && hit.allowDrop)
					return hit;
			}
			return null;
		}

		/// <summary>
		/// Hands a drag event to the matching handler of this target.
		/// </summary>
		public void DispatchEvent(DragEventArgs dragEvent)
		{
			switch (dragEvent.Kind)
			{
				case DragEventArgs.DragEventKind.Enter:
					OnDragEnter(dragEvent);
					break;
				case DragEventArgs.DragEventKind.Over:
					OnDragOver(dragEvent);
					break;
				case DragEventArgs.DragEventKind.Leave:
					OnDragLeave(dragEvent);
					break;
				// Any kind other than Enter, Over and Leave is handled as a drop.
				default:
					OnDragDrop(dragEvent);
					break;
			}
		}

		#region Drag-Drop virtual methods on drop target
		public void OnDragEnter(DragEventArgs e) { if (DragEnter != null) DragEnter(this, e); }
		public void OnDragLeave(DragEventArgs e) { if (DragLeave != null) DragLeave(this, e); }
		public void OnDragOver(DragEventArgs e) { if (DragOver != null) DragOver(this, e); }
		public void OnDragDrop(DragEventArgs e) { if (DragDrop != null) DragDrop(this, e); }
		public void OnDragCancel(DragEventArgs e) { if (DragCancel != null) DragCancel(this, e); }
		#endregion

		#endregion

		//////////////////////////////////////////////////////////////////////

		internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
			// Draws exactly as the base class does.
			base.DoDisplay(renderHandler, displayParams);
		}

		internal override void DoHitShape(IntPtr renderHandler, DisplayParams displayParams)
		{
			base.DoHitShape(renderHandler, displayParams);
		}


		#region IFastAccess Members
		/// <summary>
		/// The token picks the property, and for HitRect the level picks how much of it a write
		/// changes.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				case 11965:
				case 630:
				//	MouseEnabled
					break;
				case 11821:
				case 2461:
				//	AccessibilityProperties
					break;
				case 1208:
				//  HitRect
					if (level == 2)
					{
						this.hitRect	= value is Rectangle rect ? rect : Rectangle.Invalid;
					}
					else if (level == 1)
					{
						hitRect.Location	= (Point)value;
					}
					else
					{
						hitRect.Size		= (Size)value;
					}
					break;
				case 15091:
				case 3899:
				//  HitShape
					this.hitShape = null;
					break;
				case 18064:
				case 1211:
				//  HitShapeVisible
					this.hitShapeVisible = (bool)value;
					break;
				case 13526:
				case 4119:
				//  AllowDrop
					this.allowDrop = (bool)value;
					break;
			}
		}
		#endregion

		#region Text input
		/// <summary>
		/// Whether touches on this object are kept from it (a focus is then not taken).
		/// </summary>
		public bool BlocksInput { get; set; }

		/// <summary>
		/// Whether the object takes typed text.
		/// </summary>
		public bool TextMode { get; set; }

		/// <summary>
		/// Whether the object can take the focus.
		/// </summary>
		public bool Focusable { get; set; }
		#endregion
    }

	
}// namespace Flash.Display
