using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Program.Tests.GameModel;
using UserInterface.Components;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// On a UI root's stage, a slider's handle follows the finger that went down on it along
	/// its background; a number picker's lines show the numbers about its value and a drag turns it
	/// within its range; page dots make a dot a page and show the selected one whole.
	/// </summary>
	public class SliderPickerDotsTests
	{
		/// <summary>
		/// Runs the action on the stage of a UI root in a running world.
		/// </summary>
		private static void OnStage(Action<Stage> action)
		{
			GameRun.InWorld(application =>
			{
				var swf = new GameObject(application.World, "UI").AddComponent<SWFComponent>();
				swf.File = "missing-menu.swf";
				swf.OnUpdate();
				action(swf.Stage);
			});
		}

		private static TouchEventArgs At(string type, float x, float y)
		{
			return new TouchEventArgs(1, type, new Vector2(x, y), Vector2.Zero, Vector2.Zero);
		}

		[Fact]
		public void TheSlidersHandleFollowsTheFingerWithinItsBackground()
		{
			OnStage(stage =>
			{
				var slider = new Slider { x = 100, bg = new Sprite { Width = 200, Height = 20 }, handle = new Sprite { Width = 20, Height = 20 } };
				slider.AddChild(slider.bg);
				slider.AddChild(slider.handle);
				stage.AddChild(slider);
				float heard = -1;
				slider.OnSliderPercentageChanged = percentage => heard = percentage;

				slider.Init(false, 0.5f);
				Assert.Equal(0.5f, slider.Percentage);
				Assert.Equal(90, slider.handle.x);

				slider.handle.DispatchBeginTouch(At(TouchEvent.TOUCH_BEGIN, 200, 10));
				slider.Stage.DispatchTouchMove(At(TouchEvent.TOUCH_MOVE, 155, 10));
				Assert.Equal(0.25f, slider.Percentage);
				Assert.Equal(0.25f, heard);
				Assert.Equal(45, slider.handle.x);
				slider.Stage.DispatchTouchMove(At(TouchEvent.TOUCH_MOVE, 900, 10));
				Assert.Equal(1f, slider.Percentage);
				Assert.Equal(180, slider.handle.x);

				slider.Stage.DispatchTouchEnd(At(TouchEvent.TOUCH_END, 900, 10));
				slider.Stage.DispatchTouchMove(At(TouchEvent.TOUCH_MOVE, 100, 10));
				Assert.Equal(1f, slider.Percentage);
			});
		}

		private static MovieClip Line(float y)
		{
			var line = new MovieClip { y = y, Height = 30 };
			line.AddChild(new Textfield());
			return line;
		}

		private static string[] Shown(NumberPicker picker)
		{
			return Array.ConvertAll(new[] { picker.lineTop, picker.lineCenter, picker.lineBottom }, line => ((Textfield)line.GetChildAt(0)).Text);
		}

		[Fact]
		public void ANumberPickerShowsTheNumbersAboutItsValueAndADragTurnsItWithinItsRange()
		{
			OnStage(stage =>
			{
				var picker = new NumberPicker { lineTop = Line(0), lineCenter = Line(30), lineBottom = Line(60) };
				picker.AddChild(picker.lineTop);
				picker.AddChild(picker.lineCenter);
				picker.AddChild(picker.lineBottom);
				stage.AddChild(picker);

				picker.Init(1, 3, 2);
				Assert.Equal(new[] { "1", "2", "3" }, Shown(picker));
				picker.Init(1, 3);
				Assert.Equal(new[] { "", "1", "2" }, Shown(picker));

				// Up by a line and a half: the next number, the lines half a line up; then up past the end.
				picker.DispatchBeginTouch(At(TouchEvent.TOUCH_BEGIN, 10, 100));
				Assert.True(picker.lineTop.visible);
				picker.Stage.DispatchTouchMove(At(TouchEvent.TOUCH_MOVE, 10, 55));
				Assert.Equal(new[] { "1", "2", "3" }, Shown(picker));
				Assert.Equal(15, picker.lineCenter.y);
				picker.Stage.DispatchTouchMove(At(TouchEvent.TOUCH_MOVE, 10, -200));
				Assert.Equal(new[] { "2", "3", "" }, Shown(picker));
				Assert.Equal(30, picker.lineCenter.y);

				// A finger that stops before it lets go leaves the lines at rest on their numbers.
				picker.Stage.DispatchTouchMove(At(TouchEvent.TOUCH_MOVE, 10, -210));
				picker.Stage.DispatchTouchEnd(At(TouchEvent.TOUCH_END, 10, -210));
				Assert.Equal(new[] { "2", "3", "" }, Shown(picker));
				Assert.Equal(new[] { 0f, 30f, 60f }, new[] { picker.lineTop.y, picker.lineCenter.y, picker.lineBottom.y });
				Assert.False(picker.lineTop.visible);
			});
		}

		[Fact]
		public void PageDotsMakeADotAPageAndShowTheSelectedOneWhole()
		{
			OnStage(stage =>
			{
				var dots = new PageDots(3, 1);
				stage.AddChild(dots);

				Assert.Equal(3, dots.NumChildren);
				Func<int, DisplayObject> dot = index => dots.GetChildByName("PageDot_" + index);
				Assert.Equal(new[] { 0.55f, 1f, 0.55f }, new[] { dot(0).alpha, dot(1).alpha, dot(2).alpha });
				Assert.Equal(PageDots.DotSize * 2, dot(1).x);

				dots.SetSelectedDot(2);
				Assert.Equal(new[] { 0.55f, 0.55f, 1f }, new[] { dot(0).alpha, dot(1).alpha, dot(2).alpha });
				Assert.Equal(new[] { 0.75f, 1f }, new[] { dot(1).ScaleX, dot(2).ScaleX });
			});
		}
	}
}
