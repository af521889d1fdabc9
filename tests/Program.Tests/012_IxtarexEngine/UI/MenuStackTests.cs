/*
 * Drives a menu stack through push, pop, removal by key and pop to root with provider-built menus,
 * checking the events the menus and the stack raise.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// Menus registered by key (a clip, a provider) are made and pushed by their key; the stack
	/// hands its menus their push, focus and pop.
	/// </summary>
	public class MenuStackTests
	{
		/// <summary>
		/// Keeps the parameter its Push event carries, to show what the stack passed on.
		/// </summary>
		public class Popup : Menu
		{
			public object Pushed;

			public Popup()
			{
				Push += (sender, e) => Pushed = e.Param;
			}
		}

		[Fact]
		public void AMenuRegisteredByKeyIsMadeWithItsClipAndPushed()
		{
			var stack = new MenuStack();
			var root = new Sprite();
			stack.DefaultContainer = root;
			var clip = new Sprite { Name = "PopupClip" };
			// Clip and provider share one key: Push builds the menu with the provider and puts the
			// clip inside it.
			stack.Register("ii_popup", clip).stackActivityTransparency = 1f;
			int made = 0;
			stack.RegisterProvider("ii_popup", () => { made++; return new Popup(); });

			var menu = stack.Push("ii_popup", "redirection");

			var popup = Assert.IsType<Popup>(stack.PeekMenu());
			Assert.Same(menu, popup);
			Assert.Equal(1, made);
			Assert.Same(popup, clip.Parent);
			Assert.Same(root, popup.Parent);
			Assert.Same(stack, popup.MenuStack);
			Assert.Equal("redirection", popup.Pushed);
			Assert.Equal("ii_popup", stack.top.key);
			Assert.Equal(1f, stack.top.stackActivityTransparency);

			// An unregistered key gives null and leaves one menu on the stack.
			Assert.Null(stack.Push("ii_unknown"));
			Assert.Single(stack);
		}

		[Fact]
		public void FocusMovesWithPushAndPopAndMenusLeaveByKey()
		{
			var stack = new MenuStack();
			stack.DefaultContainer = new Sprite();
			stack.RegisterProvider("a", () => new Popup());
			stack.RegisterProvider("b", () => new Popup());
			var events = new List<string>();
			stack.StackChanged += (sender, e) => events.Add(e.Type.ToString());

			var a = stack.Push("a");
			int aFocusOut = 0, aFocusIn = 0, bPopped = 0;
			a.FocusOut += (sender, e) => aFocusOut++;
			a.FocusIn += (sender, e) => aFocusIn++;
			// In this overload the first argument is the parameter for the menu and the second is
			// the key.
			var b = stack.Push("root", "b", this);
			b.Pop += (sender, e) => bPopped++;

			Assert.Equal("root", ((Popup)b).Pushed);
			Assert.Equal(1, aFocusOut);

			// Popping b raises its Pop and hands focus back to a.
			stack.Pop();
			Assert.Equal(1, bPopped);
			Assert.Equal(1, aFocusIn);
			Assert.Same(a, stack.PeekMenu());

			// A second removal by the same key finds nothing and returns false.
			Assert.True(stack.TryRemoveMenu("a"));
			Assert.False(stack.TryRemoveMenu("a"));
			Assert.True(stack.IsEmpty());
			Assert.Contains("Push", events);
			Assert.Contains("Pop", events);
			Assert.Contains("Removed", events);
		}

		public class DisposedPopup : Menu
		{
			public DisposedPopup()
			{
				// Set in the constructor, so the stack disposes this menu when it is removed.
				DisposeOnRemove = true;
			}
		}

		[Fact]
		public void AMenuDisposedOnRemoveIsDisposedWhenItLeavesTheStack()
		{
			var stack = new MenuStack();
			stack.DefaultContainer = new Sprite();
			stack.RegisterProvider("d", () => new DisposedPopup());
			var menu = stack.Push("d");

			Assert.True(stack.TryRemoveMenu("d"));

			Assert.True(menu.IsDisposed);
		}

		[Fact]
		public void PopToRootKeepsTheBottomMenu()
		{
			var stack = new MenuStack();
			// No DefaultContainer is set here; each Push of the key calls the provider again and
			// stacks a new menu.
			stack.RegisterProvider("m", () => new Popup());
			var bottom = stack.Push("m");
			stack.Push("m");
			stack.Push("m");

			stack.PopToRoot();

			Assert.Same(bottom, stack.PeekMenu());
			Assert.Single(stack);
		}
	}
}
