/*
 * Builds small display trees in code and checks child order and parenting, event bubbling, touch
 * points in each listener's local space, and which object a hit test returns. Objects come from
 * Box, so each is a named container with a position and size.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// The display list built in code: children found by name and kept in order, an object in one
	/// parent at a time, events bubbling up the parents until one stops them, and hit tests that
	/// find the topmost visible object under a point.
	/// </summary>
	public class DisplayListTests
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so this mapping runs before every test here.
		/// </summary>
		public DisplayListTests()
		{
			Stubs.NativeStandIn.Map(typeof(DisplayObject).Assembly);
		}

		private static DisplayObjectContainer Box(string name, float x, float y, float width, float height)
		{
			return new DisplayObjectContainer { Name = name, X = x, Y = y, Width = width, Height = height };
		}

		/// <summary>
		/// A container whose timeline places objects at depths.
		/// </summary>
		private class Timeline : DisplayObjectContainer
		{
			/// <summary>
			/// Only the child and its depth vary; the other arguments are the same fixed values on
			/// every call.
			/// </summary>
			public void Place(DisplayObject child, int depth)
			{
				AddDisplayObject(child, depth, false, null, null, default(BlendMode), -1, 0);
			}
		}

		[Fact]
		public void AnObjectPlacedBelowOthersMovesTheirIndexUp()
		{
			var timeline = new Timeline();
			var back = Box("back", 0, 0, 10, 10);
			var front = Box("front", 0, 0, 10, 10);
			// front is placed first at depth 5 and back second at depth 1, yet back ends at index
			// 0, so order follows depth, not the order of placement.
			timeline.Place(front, 5);
			timeline.Place(back, 1);

			Assert.Equal(new DisplayObject[] { back, front }, timeline.Children);
			Assert.Equal(1, timeline.GetChildIndex(front));
		}

		[Fact]
		public void ChildrenAreFoundByNameKeptInOrderAndHaveOneParent()
		{
			var menu = Box("menu", 0, 0, 100, 100);
			var other = Box("other", 0, 0, 100, 100);
			var title = Box("title", 0, 0, 10, 10);
			var play = Box("play", 0, 0, 10, 10);
			var back = Box("back", 0, 0, 10, 10);
			menu.AddChild(title);
			menu.AddChild(play);
			// Index 0 puts back ahead of the children added before it.
			menu.AddChildAt(back, 0);

			Assert.Same(play, menu.GetChildByName("play"));
			Assert.Null(menu.GetChildByName("missing"));
			Assert.Equal(new DisplayObject[] { back, title, play }, menu.Children);
			menu.SetChildIndex(title, 2);
			Assert.Equal(new DisplayObject[] { back, play, title }, menu.Children);

			// Adding title to other removes it from menu, since an object has one parent at a
			// time.
			other.AddChild(title);

			Assert.Same(other, title.Parent);
			Assert.Null(menu.GetChildByName("title"));
			Assert.Equal(new DisplayObject[] { back, play }, menu.Children);

			menu.SetChildIndex(play, 0);
			Assert.Equal(new DisplayObject[] { play, back }, menu.Children);

			menu.RemoveChild(back);
			Assert.Null(back.Parent);
			Assert.Equal(1, menu.NumChildren);
		}

		[Fact]
		public void EventsBubbleUpTheParentsUntilOneStopsThem()
		{
			var screen = Box("screen", 0, 0, 100, 100);
			var panel = Box("panel", 0, 0, 50, 50);
			var button = Box("button", 0, 0, 10, 10);
			screen.AddChild(panel);
			panel.AddChild(button);
			var heard = new List<string>();
			button.AddEventListener<Event>("done", (sender, e) => heard.Add("button"));
			panel.AddEventListener<Event>("done", (sender, e) => heard.Add("panel:" + ((DisplayObject)e.Target).Name));
			screen.AddEventListener<Event>("done", (sender, e) => heard.Add("screen"));

			Assert.True(button.DispatchEvent(new Event("done", bubbles: true)));
			Assert.Equal(new[] { "button", "panel:button", "screen" }, heard);

			heard.Clear();
			button.DispatchEvent(new Event("done"));
			Assert.Equal(new[] { "button" }, heard);

			heard.Clear();
			// This second panel listener runs after the first, so panel still records; the event
			// then stops before screen and DispatchEvent returns false.
			panel.AddEventListener<Event>("done", (sender, e) => e.StopPropaggation());
			Assert.False(button.DispatchEvent(new Event("done", bubbles: true)));
			Assert.Equal(new[] { "button", "panel:button" }, heard);
		}

		[Fact]
		public void ATouchEventCarriesThePointIntoEachListenersSpace()
		{
			var screen = Box("screen", 100, 50, 300, 300);
			var button = Box("button", 20, 10, 40, 40);
			screen.AddChild(button);
			var seen = new List<Vector2>();
			TouchEventHandler record = (sender, e) => seen.Add(e.LocalPosition);
			button.AddEventListener(TouchEvent.TOUCH_TAP, record);
			screen.AddEventListener(TouchEvent.TOUCH_TAP, record);

			// (130, 65) less screen's (100, 50) and button's (20, 10) is (10, 5) for button;
			// screen, which hears the event after button, gets (30, 15).
			button.DispatchEvent(new TouchEventArgs(1, TouchEvent.TOUCH_TAP, new Vector2(130, 65), Vector2.Zero, Vector2.Zero));

			Assert.Equal(new[] { new Vector2(10, 5), new Vector2(30, 15) }, seen);
		}

		[Fact]
		public void HitTestFindsTheTopmostVisibleObjectUnderThePoint()
		{
			var screen = Box("screen", 0, 0, 200, 200);
			var panel = Box("panel", 50, 50, 100, 100);
			// At scale 2, below covers 70..110 and above covers 80..120 in screen space.
			panel.ScaleX = panel.ScaleY = 2;
			var below = Box("below", 10, 10, 20, 20);
			var above = Box("above", 15, 15, 20, 20);
			screen.AddChild(panel);
			panel.AddChild(below);
			panel.AddChild(above);

			// At 85 both children are hit and above, added later, wins; at 75 only below is hit,
			// at 60 only panel, and 250 lies outside screen's 200 width.
			Assert.Same(above, screen.HitTestPoint(85, 85));
			Assert.Same(below, screen.HitTestPoint(75, 75));
			Assert.Same(panel, screen.HitTestPoint(60, 60));
			Assert.Same(screen, screen.HitTestPoint(10, 190));
			Assert.Null(screen.HitTestPoint(250, 10));

			above.Visible = false;
			Assert.Same(below, screen.HitTestPoint(85, 85));

			above.Visible = true;
			above.MouseEnabled = false;
			Assert.Same(below, screen.HitTestPoint(85, 85));
			panel.MouseChildren = false;
			Assert.Same(panel, screen.HitTestPoint(85, 85));
			// (110, 130) is (30, 40) in panel space, outside the 10 by 10 hit rect, so screen is
			// returned.
			panel.HitRect = new Rectangle(0, 0, 10, 10);
			Assert.Same(screen, screen.HitTestPoint(110, 130));
		}
	}
}
