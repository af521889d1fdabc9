/*
 * Clips a content sprite to a mask sprite and lets one touch drag it inside the mask's rectangle,
 * then keeps it gliding with decaying speed after release. When added to the stage, the pane
 * listens for touch begin. A touch begin records the touch id and position and subscribes to
 * stage-wide move and end, so the drag follows the finger even outside the pane. Each move shifts
 * the content by the touch delta through MoveBy, which clamps to boundsRect and raises Change. The
 * matching touch end turns the last delta into the starting speed of a 16 ms throw timer.
 * boundsRect is computed only in the Bounds setter, so clamping uses the bounds current at that
 * time.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls
{
	public class ScrollPane : ContainerControl, IFastAccess
	{
		public Sprite Content
        {
			get { return contentSprite; }
			// The new sprite goes in at child index 0, beneath the pane's other children, and
			// takes the current mask. If Bounds is set later, its setter applies the mask too, so
			// the two can be set in either order.
			[MethodImpl(MethodImplOptions.NoInlining)] set { if (contentSprite != null) RemoveChild(contentSprite); contentSprite = value; if (value != null) { AddChildAt(value, 0); value.Mask = contentMask; } }
		}

		public Sprite Bounds
        {
			// With a null value the content is unmasked and SetBoundsRect falls back to the pane's
			// own size at the origin.
			[MethodImpl(MethodImplOptions.NoInlining)] set { contentMask = value; if (contentSprite != null) contentSprite.Mask = value; SetBoundsRect(); ShowOrHideBounds(); }
		}

		public bool ScrollHorizontally
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set { scrollHorizontally = value; }
		}

		public bool ScrollVertically
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set { scrollVertically = value; }
		}

		public float PositionRatioX
        {
			// A ratio of 0 puts the content's left edge on the bounds' left edge, and 1 lines up
			// the right edges. With Left 10, bounds width 200 and content width 500, a ratio of
			// 0.5 gives X = 10 - 0.5 * 300 = -140. Content narrower than the bounds always sits at
			// Left. MoveBy(Zero) then clamps (only if horizontal scrolling is on) and raises
			// Change.
			[MethodImpl(MethodImplOptions.NoInlining)] set { if (contentSprite != null) { contentSprite.X = boundsRect.Left - value * Math.Max(0, contentSprite.Width - boundsRect.Width); MoveBy(Ixtarex.Engine.Vector2.Zero); } }
		}

		public float PositionRatioY
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set { if (contentSprite != null) { contentSprite.Y = boundsRect.Top - value * Math.Max(0, contentSprite.Height - boundsRect.Height); MoveBy(Ixtarex.Engine.Vector2.Zero); } }
		}

		public float ThrowMultiplier
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set { throwMultiplier = value; }
		}

		public bool ShowBounds
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set { showBounds = value; ShowOrHideBounds(); }
		}

		public delegate void ScrollPaneChange(object sender);
		public ScrollPaneChange Change;

		Sprite contentSprite;
		Sprite contentMask;
		Rectangle boundsRect;
		bool scrollHorizontally, scrollVertically;

		/// <summary>
		/// Factor applied to the throw speed on every tick. The constructor sets it to 0.9. At 1 or
		/// more the speed never falls below the stop threshold unless it started below it.
		/// </summary>
		float throwMultiplier;
        protected bool showBounds;

		static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// The touch that drags the content, where it was last, and the content's speed (per
		/// throw tick) as the drag left it.
		/// </summary>
		int dragTouchId = -1;
		Ixtarex.Engine.Vector2 lastTouchPosition;
		Ixtarex.Engine.Vector2 throwVelocity;
		Timer throwTimer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ScrollPane()
		{
			throwMultiplier = 0.9f;
			Init();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddedToStageHandler(object sender, EventArgs e)
		{
			AddEventListener(TouchEvent.TOUCH_BEGIN, (TouchEventHandler)TouchBeginHandler);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void RemoveToStageHandler(object sender, EventArgs e)
		{
			RemoveEventListener(TouchEvent.TOUCH_BEGIN, (TouchEventHandler)TouchBeginHandler);
			StopDragging();
			StopThrowEffect();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Init()
		{
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemoveToStageHandler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			// Only one touch drags at a time. -1 means no drag is in progress.
			if (dragTouchId >= 0)
				return;
			dragTouchId = touchEvent.TouchPointID;
			lastTouchPosition = touchEvent.GlobalPosition;
			StartDragging();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			StopDragging();
			StartThrowEffect();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetBoundsRect()
		{
			// A mask at (20, 30) sized 200×100 gives a clamp rectangle with Left 20 and Top 30.
			boundsRect = contentMask != null ? new Rectangle(contentMask.X, contentMask.Y, contentMask.Width, contentMask.Height) : new Rectangle(0, 0, Width, Height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartDragging()
		{
			StopThrowEffect();
			// Clearing the speed means a touch that ends without moving does not throw.
			// StartThrowEffect returns at once for a zero speed.
			throwVelocity = Ixtarex.Engine.Vector2.Zero;
			if (Stage != null)
			{
				Stage.AddEventListener(TouchEvent.TOUCH_MOVE, (TouchEventHandler)StageTouchMoveHandler);
				Stage.AddEventListener(TouchEvent.TOUCH_END, (TouchEventHandler)StageTouchEndHandler);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StopDragging()
		{
			dragTouchId = -1;
			if (Stage != null)
			{
				Stage.RemoveEventListener(TouchEvent.TOUCH_MOVE, (TouchEventHandler)StageTouchMoveHandler);
				Stage.RemoveEventListener(TouchEvent.TOUCH_END, (TouchEventHandler)StageTouchEndHandler);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartThrowEffect()
		{
			// A throw starts only if the last move produced a nonzero delta.
			if (throwVelocity.x == 0 && throwVelocity.y == 0)
				return;
			if (throwTimer == null)
			{
				// The timer is created once and reused. Its Tick handler is attached only here, so
				// repeated throws never stack handlers.
				throwTimer = new Timer(16);
				throwTimer.Tick += ThrowUpdateHandler;
			}
			throwTimer.Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StopThrowEffect()
		{
			throwTimer?.Stop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ThrowUpdateHandler(object sender, EventArgs e)
		{
			// Decay comes before the move, so a release speed of 10 moves 9 on the first tick,
			// then 8.1. At 0.9 the speed drops below 0.5 on tick 29, since 10 * 0.9^29 ≈ 0.47.
			throwVelocity = throwVelocity * throwMultiplier;
			if (Math.Abs(throwVelocity.x) < 0.5f && Math.Abs(throwVelocity.y) < 0.5f)
			{
				StopThrowEffect();
				return;
			}
			MoveBy(throwVelocity);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ShowOrHideBounds()
		{
			if (contentMask != null)
				contentMask.Visible = showBounds;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
			if (touchEvent.TouchPointID != dragTouchId)
				return;
			// The throw speed is the delta of the latest move event alone, not an average.
			throwVelocity = touchEvent.GlobalPosition - lastTouchPosition;
			lastTouchPosition = touchEvent.GlobalPosition;
			MoveBy(throwVelocity);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void MoveBy(Ixtarex.Engine.Vector2 delta)
		{
			if (contentSprite == null)
				return;
			if (scrollHorizontally)
				contentSprite.X = Clamp(contentSprite.X + delta.x, boundsRect.Left - Math.Max(0, contentSprite.Width - boundsRect.Width), boundsRect.Left);
			if (scrollVertically)
				contentSprite.Y = Clamp(contentSprite.Y + delta.y, boundsRect.Top - Math.Max(0, contentSprite.Height - boundsRect.Height), boundsRect.Top);
			// Change fires on every call, even when an axis is disabled or clamping leaves the
			// position unchanged.
			Change?.Invoke(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Ends from other touches are ignored, so a second finger lifting does not stop the
			// drag.
			if (touchEvent.TouchPointID == dragTouchId)
				TouchEndHandler(sender, touchEvent);
		}

		static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			FastAccess.SetFastValue<ScrollPane>(__FastAccessMap, this, token, level, value);
		}
	}
}
