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
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		public Sprite Bounds
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		public bool ScrollHorizontally
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		public bool ScrollVertically
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		public float PositionRatioX
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		public float PositionRatioY
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		public float ThrowMultiplier
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		public bool ShowBounds
        {
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		public delegate void ScrollPaneChange(object sender);
		/// <summary>
		/// This is a public delegate field, not an event. Assigning with = replaces every handler
		/// already attached, and any caller can invoke it.
		/// </summary>
		public ScrollPaneChange Change;

		Sprite contentSprite;
		Sprite contentMask;
		Rectangle boundsRect;
		bool scrollHorizontally, scrollVertically;

		float throwMultiplier;
        /// <summary>
        /// This is protected, so subclasses can set the field directly. Doing so skips whatever the
        /// ShowBounds setter does.
        /// </summary>
        protected bool showBounds;

		/// <summary>
		/// This is static, so one map serves every ScrollPane instance.
		/// </summary>
		static Dictionary<FastTokenKey, int> __FastAccessMap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ScrollPane()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void AddedToStageHandler(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void RemoveToStageHandler(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Derived types may override this. An override that does not call base.Init leaves out the
		/// setup this version does.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Init()
		{
		}

		/// <summary>
		/// This is virtual, like TouchEndHandler. An override replaces the handler entirely unless
		/// it calls the base.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetBoundsRect()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartDragging()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StopDragging()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StartThrowEffect()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StopThrowEffect()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ThrowUpdateHandler(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ShowOrHideBounds()
		{
		}

		/// <summary>
		/// This is not virtual, so subclasses can call it but cannot replace it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void MoveBy(Ixtarex.Engine.Vector2 delta)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// This is an explicit implementation, so it can only be reached through an IFastAccess
		/// reference.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
