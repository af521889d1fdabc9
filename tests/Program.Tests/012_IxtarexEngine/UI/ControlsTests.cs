/*
 * Exercises ViewsStack, ListView, ScrollPane and ScrollRectEx on bare sprites, with no world. View
 * logs every stack callback by name into a shared list, so each stack test can assert the exact
 * sequence of push, focus, pop, add and remove calls. OtherView differs only by type, which lets a
 * stack route it to its own container or stop at it. The list and scroll tests assert indexes,
 * counts and positions worked out from the sizes they set.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// A views stack shows the view it takes in its type's container, gives the top view the focus
	/// and hands it back to the view below when the top one leaves. A list view's children are its
	/// items; setting the selected indexes deselects the others and selects the new ones, and a new
	/// item is handed its entry of the data source. A scroll rect stacks its visible items in a
	/// column.
	/// </summary>
	public class ControlsTests
	{
		/// <summary>
		/// Logs each stack callback as "name event" so the order of calls can be asserted.
		/// </summary>
		public class View : Sprite, IViewsStackItem<View>
		{
			public readonly List<string> Log;

			public View(string name, List<string> log)
			{
				Name = name;
				Log = log;
			}

			public void OnPush(ViewsStackActionArgs<View> actionArgs, params object[] args) { Log.Add(Name + " push"); }
			public void OnFocusIn(ViewsStackActionArgs<View> actionArgs) { Log.Add(Name + " in"); }
			public void OnFocusOut(ViewsStackActionArgs<View> actionArgs) { Log.Add(Name + " out"); }
			public void OnPop(ViewsStackActionArgs<View> actionArgs) { Log.Add(Name + " pop"); }
			public void OnAddedToStack(ViewsStackActionArgs<View> actionArgs) { Log.Add(Name + " added"); }
			public void OnRemovedFromStack(ViewsStackActionArgs<View> actionArgs) { Log.Add(Name + " removed"); }
		}

		public class OtherView : View
		{
			public OtherView(string name, List<string> log) : base(name, log) { }
		}

		[Fact]
		public void PushAndPopMoveTheFocusAndShowTheTopViewsInTheirContainers()
		{
			var log = new List<string>();
			var stack = new ViewsStack<View>();
			var screens = new Sprite();
			var popups = new Sprite();
			stack.DefaultContainer = screens;
			// OtherView views go to popups; any other view goes to DefaultContainer.
			stack.RegisterTypeContainer(typeof(OtherView), popups);
			var a = new View("a", log);
			var b = new OtherView("b", log);

			stack.Push(a);
			stack.Push(b);

			Assert.Same(b, stack.Top);
			Assert.Same(screens, a.Parent);
			Assert.Same(popups, b.Parent);
			// Pushing b first takes the focus from a and only then pushes b and gives it the
			// focus, so "a out" comes before "b push".
			Assert.Equal(new[] { "a push", "a in", "a out", "b push", "b in" }, log);

			log.Clear();
			Assert.Same(b, stack.Pop());
			// A popped view is taken out of its container.
			Assert.Null(b.Parent);
			Assert.Same(a, stack.Top);
			Assert.Equal(new[] { "b out", "b pop", "a in" }, log);

			stack.Pop();
			Assert.True(stack.IsEmpty());
			// Pop on an empty stack returns null rather than throwing.
			Assert.Null(stack.Pop());
		}

		[Fact]
		public void InsertBelowTheTopAndRemoveFromTheMiddleLeaveTheFocusAlone()
		{
			var log = new List<string>();
			var stack = new ViewsStack<View>();
			stack.DefaultContainer = new Sprite();
			var a = new View("a", log);
			var b = new View("b", log);
			var c = new View("c", log);
			stack.Push(a);
			stack.Push(b);
			log.Clear();

			// Index 0 is the bottom. Inserting there only reports "added", with no focus change,
			// because b stays on top.
			stack.Insert(0, c);
			Assert.Equal(new[] { "c added" }, log);
			Assert.Same(c, stack[0]);
			Assert.Same(b, stack.Top);

			log.Clear();
			// Removing a view that is not on top only reports "removed" and takes the view out of
			// its container.
			stack.Remove((object)a);
			Assert.Equal(new[] { "a removed" }, log);
			Assert.Null(a.Parent);
			Assert.Equal(new View[] { c, b }, stack);

			log.Clear();
			// Index 1 is now the top, b, so removing it moves the focus: b out, b removed, then c
			// in.
			stack.RemoveAt(1);
			Assert.Equal(new[] { "b out", "b removed", "c in" }, log);
			Assert.Same(c, stack.Top);
		}

		[Fact]
		public void PopAllAboveStopsAtTheViewOfTheType()
		{
			var log = new List<string>();
			var stack = new ViewsStack<View>();
			var a = new OtherView("a", log);
			stack.Push(a);
			stack.Push(new View("b", log));
			stack.Push(new View("c", log));

			// Pops c and b and stops at a, the first OtherView met from the top; a itself stays.
			stack.PopAllAbove(typeof(OtherView));

			Assert.Same(a, stack.Top);
			Assert.Single(stack);
		}

		[Fact]
		public void ChildrenBecomeItemsAndTheSelectionFollowsTheSelectedIndexes()
		{
			var list = new ListView();
			var data = new List<object>();
			// ItemData fires as each child becomes an item and hands it the data source's entry at
			// its index.
			list.ItemData += (sender, e) => data.Add(e.Data);
			list.DataSource = new Ixtarex.Engine.UI.Data.List.DataListSource<string>(new[] { "a", "b", "c" });
			var deselected = new List<int>();
			list.ItemDeselect += (sender, e) => deselected.Add(e.ItemIndex);

			for (int i = 0; i < 3; i++)
				list.AddChild(new Sprite());

			Assert.Equal(new object[] { "a", "b", "c" }, data);
			Assert.Same(list.GetChildAt(2), list.GetItemAt(2));
			Assert.Null(list.GetItemAt(3));
			// With the default settings, every child added ends up selected.
			Assert.Equal(new[] { 0, 1, 2 }, list.selectedIndexes);

			list.SelectedIndexes = new[] { 1 };
			Assert.Equal(new[] { 1 }, list.selectedIndexes);
			// The indexes left out of the new selection are deselected, 2 then 0, while 1 stays
			// selected.
			Assert.Equal(new[] { 2, 0 }, deselected);

			list.SelectedIndexes = null;
			// Null clears the whole selection.
			Assert.Empty(list.selectedIndexes);
		}

		[Fact]
		public void AFullSelectionDropsItsOldestItemForTheNewOne()
		{
			// At most 2 items may be selected and the oldest is dropped, so selecting the third
			// item deselects item 0.
			var list = new ListView { DeselectWhenSelected = true, MaxSelectableItems = 2, DeselectOldest = true };
			var deselected = new List<int>();
			list.ItemDeselect += (sender, e) => deselected.Add(e.ItemIndex);

			for (int i = 0; i < 3; i++)
				list.AddChild(new Sprite());

			Assert.Equal(new[] { 0 }, deselected);
			Assert.Equal(new[] { 1, 2 }, list.selectedIndexes);
		}

		public class Pane : ScrollPane
		{
			/// <summary>
			/// Wraps MoveBy so the test can apply a drag offset directly.
			/// </summary>
			public void Drag(float x, float y)
			{
				MoveBy(new Ixtarex.Engine.Vector2(x, y));
			}
		}

		[Fact]
		public void AScrollPaneMovesItsContentOnlyAlongItsAxesAndWithinItsBounds()
		{
			var pane = new Pane();
			var content = new Sprite { Width = 300, Height = 300 };
			pane.Bounds = new Sprite { Width = 100, Height = 100 };
			pane.Content = content;
			pane.ScrollVertically = true;
			int changes = 0;
			pane.Change += sender => changes++;

			// Only vertical scrolling is on, so x stays 0 while y moves by -50.
			pane.Drag(-30, -50);
			Assert.Equal(0f, content.X);
			Assert.Equal(-50f, content.Y);

			pane.Drag(0, -500);
			// Content 300 high in bounds 100 high keeps y within [-200, 0], so both drags are
			// clamped.
			Assert.Equal(-200f, content.Y);
			pane.Drag(0, 1000);
			Assert.Equal(0f, content.Y);

			pane.PositionRatioY = 0.5f;
			// A ratio of 0.5 over the 200 scroll range gives -100.
			Assert.Equal(-100f, content.Y);
			// Four changes: the three drags and the ratio set.
			Assert.Equal(4, changes);
			Assert.Same(pane, content.Parent);
		}

		[Fact]
		public void TheItemCountMakesAndDisposesItemsAndTheDataSourceSetsIt()
		{
			var list = new ListView(typeof(Sprite));
			int disposed = 0;
			list.ItemDisposed += (sender, e) => disposed++;

			// Raising the count makes items of the type given to the constructor; lowering it from
			// 3 to 1 disposes the 2 surplus items.
			list.ItemCount = 3;
			Assert.Equal(3, list.NumChildren);
			Assert.IsType<Sprite>(list.GetItemAt(2));

			list.ItemCount = 1;
			Assert.Equal(1, list.NumChildren);
			Assert.Equal(2, disposed);

			var refreshed = new List<object>();
			list.DataSource = new Ixtarex.Engine.UI.Data.List.DataListSource<string>(new[] { "x", "y" });
			list.ItemData += (sender, e) => refreshed.Add(e.Data);
			list.ItemCount = 5;
			// With a data source set, the item count follows the source's 2 entries, not the 5
			// asked for.
			Assert.Equal(2, list.NumChildren);
			list.RefreshItems();
			// The handler was attached after the data source was set, so it records only the
			// ItemData calls from the count change and the refresh.
			Assert.Equal(new object[] { "y", "x", "y" }, refreshed);
		}

		[Fact]
		public void AScrollRectStacksItsVisibleItemsInAColumnAndKeepsTheContentScrolledWithinItsBounds()
		{
			var pane = new ScrollRectEx { Vertical = true };
			var content = new Sprite { Y = -100 };
			pane.Content = content;
			pane.Bounds = new Sprite { Width = 100, Height = 40 };
			var first = new Sprite { Y = 70, Width = 50, Height = 30 };
			var hidden = new Sprite { Height = 100, Visible = false };
			var second = new Sprite { Width = 80, Height = 20 };
			content.AddChild(first);
			content.AddChild(hidden);
			content.AddChild(second);

			// Visible children are placed top to bottom from y 0 and hidden ones are skipped:
			// first at 0, second at 30, which is first's height.
			pane.ArrangeScrollerVertically();

			Assert.Equal(new[] { 0f, 30f }, new[] { first.Y, second.Y });
			// The content takes the widest visible item's width, 80, and the visible heights
			// summed, 30 + 20 = 50.
			Assert.Equal(new[] { 80f, 50f }, new[] { content.Width, content.Height });
			// Content at -100 is pulled back into range: 50 high in bounds 40 high allows [-10,
			// 0], so y becomes -10.
			Assert.Equal(-10f, content.Y);
		}
	}
}
