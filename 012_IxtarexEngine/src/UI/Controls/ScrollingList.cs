/*
 * Declares a ListView subclass that is also an int value provider and a fast-access target. Its
 * public surface covers scrolling input, bounds, easing, scroll-to calls and begin/end
 * notifications. Its event accessors, property setters, constructors and methods have empty
 * bodies, so subscriptions and assigned values are not kept and calls return with no effect.
 * SetFastValue is the only member that does work: it forwards to FastAccess with this class's own
 * static map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Input;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Logs;
using Ixtarex.Templates;

namespace Ixtarex.Engine.UI.Controls
{
	public class ScrollingList : ListView, IValueProvider<int>, IValueProvider, IFastAccess
	{
		/// <summary>
		/// new hides the base ListView event by name. A subscription made through a ScrollingList
		/// reference reaches this accessor, which keeps no handler. The same subscription through a
		/// ListView reference reaches the base event instead.
		/// </summary>
		public new event MoveDelegate DragBegin
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}

		public new event MoveDelegate DragEnd
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}

		public event MoveDelegate ScrollBegin
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}

		public event MoveDelegate ScrollEnd
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}

		public event MoveDelegate MoveBegin
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}

		public event MoveDelegate Move
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}

		public event MoveCoordsDelegate MoveOffset
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}

		public new event MoveDelegate MoveEnd
		{
			[MethodImpl(MethodImplOptions.NoInlining)] add { }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { }
		}

		[TemplateIgnore(true)]
		public new int Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		[TemplateIgnore(true)]
		public float Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		[TemplateIgnore(true)]
		public float PositionRatio
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

        /// <summary>
        /// Browsable(false) keeps the property out of designer property grids. As a get-only
        /// auto-property it can be set only in a constructor, and neither constructor here assigns
        /// it, so it reads as 0.
        /// </summary>
        [Browsable(false)]
        [TemplateIgnore(true)]
        public float ViewRatio
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get; 
		}

        [Browsable(false)]
        [TemplateIgnore(true)]
        public bool IsDragging
		{
			// Get-only auto-property that no constructor here assigns, so it reads as false. The
			// same holds for IsScrolling and IsMoving.
			[MethodImpl(MethodImplOptions.NoInlining)] get; 
		}

        [Browsable(false)]
        [TemplateIgnore(true)]
        public bool IsScrolling
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get; 
		}

        [Browsable(false)]
        [TemplateIgnore(true)]
        public bool IsMoving
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get; 
		}

		/// <summary>
		/// Category groups the property under that heading in designer property grids.
		/// </summary>
		[Category("Configuration - Input")]
		public GestureDetector Input
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		[Category("Configuration - Bounds")]
		public Rectangle InnerBounds
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		[Category("Configuration - Bounds")]
		public Rectangle OuterBounds
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

        [Browsable(false)]
        public Tween.EaseDelegate ScrollEase
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		public Tween.EaseDelegate ThrowEase
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		[Category("Configuration - Scroll")]
		public float AutoScrollDuration
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		[Category("Configuration - Bounds")]
		public float BoundsStretch
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		[Category("Configuration - Input")]
		public bool Snap
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		[Category("Configuration - Input")]
		public bool AllowSwipe
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		[Category("Configuration - Input")]
		public bool AllowDrag
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		public bool IsAllowScrolling
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		/// <summary>
		/// Overrides only the setter. The getter stays the one ListView provides.
		/// </summary>
		[Category("Layout")]
		public override ILayout Layout
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		public Mouse Mouse
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get; 
		}

		public bool DebugMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		protected float HolderPosition
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set { }
		}

		GestureDetector input;
		int firstItemIndex;
		int dataIndex;
		UILayout layout;
		Orientation orientation;
		Tween scrollTween;
		int indexIncrement;
		float blocksSpacing;
		BoundsTracker boundsTracker;

		public delegate void ItemDistanceDelegate(DisplayObject displayItem, float distanceRatio, float distancePixels, float moveOffset);
		/// <summary>
		/// A public delegate field rather than an event. Outside code can reassign it, dropping
		/// every handler, or invoke it directly.
		/// </summary>
		public ItemDistanceDelegate ItemDistance;

		public delegate void OutOfBoundsDelegate(object sender, float offset);
		/// <summary>
		/// Also a public field, so the same reassignment and direct invocation apply as for
		/// ItemDistance.
		/// </summary>
		public OutOfBoundsDelegate OutOfBounds;

		Rectangle innerBounds, outerBounds;
		Borders stretchBorders;
		List<Matrix> itemsMatrices;
		bool isAlteringList;
		DisplayObject itemBeingSet;
		bool updateItemBeingSetSize;
		bool isFollowingThrownTouch;
		float speedMouseScroll;
		Mouse mouse;
		Tween.EaseDelegate scrollEase;
		Tween.EaseDelegate throwEase;
		float autoScrollDuration;
		bool snap;
		bool allowSwipe;
		bool allowDrag;
		bool isAllowScrolling;
		bool debugMode;
		MoveDelegate dragBeginHandler;
		MoveDelegate dragEndHandler;
		MoveDelegate scrollBeginHandler;
		MoveDelegate scrollEndHandler;
		MoveDelegate moveBeginHandler;
		MoveDelegate moveHandler;
		MoveCoordsDelegate moveOffsetHandler;
		MoveDelegate moveEndHandler;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ScrollingList()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ScrollingList(Type itemType)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnRemovedFromStage(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DisplayList()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DisplayList(int index)
		{
		}

		/// <summary>
		/// Callers outside the class can reach only this overload and the DisplayObject one. Inside
		/// the class, ScrollTo(3) binds here while ScrollTo(3f) binds to the private float
		/// overload.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ScrollTo(int index, float durationMsec = float.NaN)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ScrollTo(DisplayObject item, float durationMsec = float.NaN)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopMoving()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void UpdateLayout()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetInitValue(int value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateItemSize(DisplayObject item)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DrawBounds()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetLayoutProperties()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void UpdateListLayout()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetInput(GestureDetector value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetInnerBounds(Rectangle value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetOuterBounds(Rectangle value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnCountSet(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnStartDrag(object sender, TransformInputEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnStartThrow(object sender, TransformInputEventArgs e)
		{
		}

		/// <summary>
		/// The null defaults let it be called with no arguments as well as attached as an input
		/// handler.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnInputEnd(object sender = null, TransformInputEventArgs e = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnSwipe(object sender, GestureEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnMove(object sender, TransformInputEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void MoveBy(float offset, bool onlyEvaluateSizes = false)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OffsetItems(int fromIndex, float offset, bool applyDistance = true)
		{
		}

		/// <summary>
		/// A duration left as NaN can only be told apart with float.IsNaN, because NaN compares
		/// unequal to every value, itself included.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ScrollTo(float position, float durationMsec = float.NaN, Tween.EaseDelegate ease = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SnapBackToEdges(object obj = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnSnapBackComplete(object obj)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DistanceCallback(float offset = 0)
		{
		}

		/// <summary>
		/// protected internal: reachable from derived types and from code in the same assembly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override internal void AddItem(DisplayObject item, int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override internal void RemoveItem(DisplayObject item, int itemIndex = -1)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void TrimFromBeginning()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void TrimFromEnd()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ClearItems()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void LayThisOut(Rectangle bounds, DisplayObject obj = null, DisplayObject[] objs = null, bool updateStoredBounds = false, bool backward = false)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void StoreItemTransform(DisplayObject item)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ResetMatrices()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void MouseScroll(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Both coordinates default to NaN, so callers may omit either one. The other Dispatch
		/// methods share this pattern.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void DispatchDragBegin(float touchPosX = float.NaN, float touchPosY = float.NaN)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DispatchDragEnd(float touchPosX = float.NaN, float touchPosY = float.NaN)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DispatchScrollBegin(float touchPosX = float.NaN, float touchPosY = float.NaN)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DispatchScrollEnd(float touchPosX = float.NaN, float touchPosY = float.NaN)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DispatchMoveBegin(float touchPosX = float.NaN, float touchPosY = float.NaN)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DispatchMoveEnd(float touchPosX = float.NaN, float touchPosY = float.NaN)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DispatchMove(float touchPosX = float.NaN, float touchPosY = float.NaN, float offsetX = 0f, float offsetY = 0f)
		{
		}

		/// <summary>
		/// Static, so every ScrollingList shares one map, separate from the one ScrollPane
		/// declares.
		/// </summary>
		static Dictionary<FastTokenKey, int> __FastAccessMap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Forwards the token, level and value together with this instance and the class-wide
			// map.
			FastAccess.SetFastValue<ScrollingList>(__FastAccessMap, this, token, level, value);
		}
	}
}
