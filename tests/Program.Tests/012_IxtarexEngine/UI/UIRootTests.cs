/*
 * Tests for a SWF component attached to a game object in a headless world. Each test builds the
 * world under a game synchronization context and adds the component through one of three helpers:
 * the plain root, a playing root with two nested boxes, or a root with a drag already under way.
 * The test then drives frames with world updates and sends input through the static input-manager
 * callbacks or the stage's dispatch methods. Render tests call OnRender directly, and the filter
 * test routes four native entries to static callbacks that record each call into a shared list.
 * The constructor and Dispose put the previous context back, so each test leaves the thread as it
 * found it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// A SWF component on a game object of a world: given a movie that isn't there, it makes an
	/// empty root on its stage, draws what is put there, and each frame of the world steps the UI
	/// timers, and with them the tweens (a container's fade among them), and raises EnterFrame on the objects on the stage; a touch that the native core hands to the input manager
	/// reaches its stage, is hit-tested and bubbles from the object under it; a key going down is told
	/// to the stage.
	/// </summary>
	public unsafe class UIRootTests : IDisposable
	{
		/// <summary>
		/// Captured at construction, before the constructor replaces it, so Dispose can restore the
		/// thread's context afterwards.
		/// </summary>
		private readonly SynchronizationContext previousContext = SynchronizationContext.Current;
		private readonly Ixtarex.Engine.World world;

		public UIRootTests()
		{
			// Runs before the world is constructed, because the world is built on the engine
			// assembly's native calls.
			Stubs.NativeStandIn.Map(typeof(SWFComponent).Assembly);
			SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
			this.world = new Ixtarex.Engine.World(headless: true);
		}

		/// <summary>
		/// The stage makes its own world, on the engine's thread.
		/// </summary>
		private static void OnEngineThread()
		{
			// Sets the context again only if the current one is not a game context, so the objects
			// the helpers create are made under it even if the context changed after the
			// constructor.
			if (!(SynchronizationContext.Current is GameSynchronizationContext))
				SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
		}

		public void Dispose()
		{
			this.world.Dispose();
			SynchronizationContext.SetSynchronizationContext(this.previousContext);
		}

		/// <summary>
		/// A SWF component on an object of the world, given a movie that isn't there.
		/// </summary>
		private SWFComponent AddUIRoot(EventHandler rootCreated = null)
		{
			// The handler is subscribed before File is set, so it cannot miss RootCreated; the
			// first test shows the root only appears once the world updates.
			OnEngineThread();
			var gameObject = new GameObject(this.world, "ui");
			var component = gameObject.AddComponent<SWFComponent>();
			this.world.Root.AddChild(gameObject);
			component.RootCreated += rootCreated;
			component.File = "missing-menu.swf";
			return component;
		}

		[Fact]
		public void AMissingMovieGivesAnEmptyRootOnTheStageAndFramesStepTheTimers()
		{
			bool created = false;
			var component = this.AddUIRoot((sender, e) => created = true);

			// The root is created during this first update, not when File is assigned.
			this.world.Update(0.1);

			Assert.True(created);
			Assert.NotNull(component.Stage);
			var root = Assert.IsAssignableFrom<DisplayObjectContainer>(Assert.Single(component.Stage.Children));
			Assert.Equal(0, root.NumChildren);
			Assert.Same(component.Stage, root.Stage);

			var panel = new Sprite();
			panel.Graphics.BeginFill(0x336699);
			panel.Graphics.DrawRect(10, 20, 30, 40);
			panel.Graphics.EndFill();
			root.AddChild(panel);
			// The default RenderInfo is enough here; the panel's bounds come from the rectangle
			// drawn into its graphics, 10,20 with size 30 by 40, regardless of the fill colour.
			component.OnRender(default(RenderInfo));
			var drawn = panel.Graphics.LocalBounds;
			Assert.Equal(new[] { 10f, 20f, 30f, 40f }, new[] { drawn.x, drawn.y, drawn.width, drawn.height });

			// Started after the first update, so only the next two 0.1 s frames count: 100 ms is
			// below the 150 ms interval and gives no tick, 200 ms passes it and gives exactly one.
			var timer = new Ixtarex.Engine.UI.Flash.Display.Timer(150) { UseGameTime = true };
			int ticks = 0;
			timer.Tick += (sender, e) => ticks++;
			timer.Start();
			this.world.Update(0.1);
			Assert.Equal(0, ticks);
			this.world.Update(0.1);
			Assert.Equal(1, ticks);
		}

		public class Target
		{
			public float X;
		}

		[Fact]
		public void ATweenRunsToItsEndOverTheFramesOfTheUIRootsWorld()
		{
			this.AddUIRoot();
			// One frame first, so the component's root exists before the tween is played.
			this.world.Update(0.02);

			var target = new Target();
			var tween = new Ixtarex.Engine.UI.Animation.Tween(target, 0.1f, new Ixtarex.Engine.UI.Animation.TweenProperties(new { X = 10f }));
			int completed = 0;
			tween.Complete += sender => completed++;
			tween.Play();
			// Each pass sleeps 20 ms and steps a 0.02 s frame, so wall-clock time and frame time
			// advance together. The 5-second watch bounds the loop, so a tween that never
			// completes fails the asserts instead of hanging the test.
			var watch = System.Diagnostics.Stopwatch.StartNew();
			while (completed == 0 && watch.ElapsedMilliseconds < 5000)
			{
				Thread.Sleep(20);
				this.world.Update(0.02);
			}

			Assert.Equal(1, completed);
			Assert.Equal(10f, target.X);
		}

		/// <summary>
		/// NoInlining keeps the target and tween as locals of this frame only, so nothing in the
		/// caller's frame still references them when LetGo forces collections.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static WeakReference PlaySequence(out System.Threading.Tasks.Task<bool> run)
		{
			var target = new Target();
			var tween = new Ixtarex.Engine.UI.Animation.Tween(target, 0.05f, new Ixtarex.Engine.UI.Animation.TweenProperties(new { X = 10f }));
			run = new Ixtarex.Engine.UI.Animation.TweenSequence(new[] { tween }).Run();
			return new WeakReference(target);
		}

		/// <summary>
		/// A sequence that ran to its end over the frames lets go of its members, and so of their
		/// targets.
		/// </summary>
		[Fact]
		public void ASequenceThatEndedLetsGoOfItsMembersTargets()
		{
			this.AddUIRoot();
			this.world.Update(0.02);

			// Only a weak reference to the target comes back; the task is kept, and the test
			// checks that the finished sequence no longer references its tween's target.
			var target = PlaySequence(out var run);
			var watch = System.Diagnostics.Stopwatch.StartNew();
			while (!run.IsCompleted && watch.ElapsedMilliseconds < 5000)
			{
				Thread.Sleep(20);
				this.world.Update(0.02);
			}
			Assert.True(run.Result);

			Assert.True(World.WorldTests.LetGo(target));
		}
	

		[Fact]
		public void AContainerFadesOverMillisecondsOfTheUIRootsFramesAndAnInvokedTokenStopsItsFade()
		{
			this.AddUIRoot();
			this.world.Update(0.02);
			var shown = new DisplayObjectContainer { Alpha = 0 };
			var kept = new DisplayObjectContainer();
			int completed = 0;
			shown.TweenAlpha(1, 60, Ixtarex.Engine.UI.Animation.Easing.EaseType.CubicOut, onComplete: param => completed++);
			// Invoking the returned token stops this fade before any frame runs, so kept stays at
			// alpha 1 and its +10 completion never fires.
			kept.TweenAlpha(0, 60, onComplete: param => completed += 10).Invoke();

			var watch = System.Diagnostics.Stopwatch.StartNew();
			while (completed == 0 && watch.ElapsedMilliseconds < 5000)
			{
				Thread.Sleep(20);
				this.world.Update(0.02);
			}
			// One more update after a pause longer than the 60 ms fade gives a fade that was not
			// stopped time to finish; in that case completed would be 11, not 1.
			Thread.Sleep(100);
			this.world.Update(0.02);

			Assert.Equal(1, completed);
			Assert.Equal(1f, shown.Alpha);
			Assert.Equal(1f, kept.Alpha);
		}

		[Fact]
		public void EachFrameOfTheStageRaisesEnterFrameAndAClipThatDoesNotLoopStopsAtItsEndAndTellsItWhileALoopingOneGoesBackToItsBeginning()
		{
			var component = this.AddUIRoot();
			this.world.Update(0.1);
			var root = (DisplayObjectContainer)component.Stage.Children[0];
			var looping = new MovieClip();
			var once = new MovieClip { Loop = false };
			int frames = 0;
			once.EnterFrame += (sender, e) => frames++;
			var ended = new List<DisplayObject>();
			once.AddEventListener(Ixtarex.Engine.UI.Animation.AnimationEvent.END, clip => ended.Add(clip));
			root.AddChild(looping);
			root.AddChild(once);
			looping.Play();
			once.Play();

			// Two frames, two EnterFrame events on once; it does not loop, so it stops playing and
			// raises END exactly once, while the looping clip keeps playing and reads frame 0.
			this.world.Update(0.1);
			this.world.Update(0.1);

			Assert.Equal(2, frames);
			Assert.True(looping.IsPlaying);
			Assert.Equal(0, looping.CurrentFrame);
			Assert.False(once.IsPlaying);
			Assert.Equal(new DisplayObject[] { once }, ended);

			// Once removed from the stage, the clip gets no further EnterFrame, so the count stays
			// at 2.
			root.RemoveChild(once);
			this.world.Update(0.1);
			Assert.Equal(2, frames);
		}

		private static bool Touch(InputManager.InputEventType type, ulong finger, short x, short y)
		{
			// The bool result is whether the callback took the event: each event of finger 3's
			// begin–move–end sequence returns true, and a move after that finger has ended returns
			// false.
			return InputManager.OnTouchPadEventCallback((uint)type, 0, finger, 1f, x, y, 0);
		}

		/// <summary>
		/// A playing UI root whose stage holds a panel at 100,100 (200 square) with a button at
		/// 50,50 inside it (40 square), hooked to an input manager.
		/// </summary>
		private SWFComponent PlayingUIRoot(out DisplayObjectContainer panel, out DisplayObjectContainer button)
		{
			// The input manager is made first. The world is updated once so the stage exists, then
			// set to Playing, and the input system is stepped once before any touch is sent.
			var input = new InputManager();
			var component = this.AddUIRoot();
			this.world.Update(0.1);
			this.world.PlayMode = PlayMode.Playing;
			((ISystem)input).OnUpdate(0.1);

			var root = (DisplayObjectContainer)component.Stage.Children[0];
			panel = new DisplayObjectContainer { Name = "panel", X = 100, Y = 100, Width = 200, Height = 200 };
			button = new DisplayObjectContainer { Name = "button", X = 50, Y = 50, Width = 40, Height = 40 };
			root.AddChild(panel);
			panel.AddChild(button);
			return component;
		}

		[Fact]
		public void ATouchFromTheNativeCoreBubblesFromTheObjectUnderItAndTapsIt()
		{
			var component = this.PlayingUIRoot(out var panel, out var button);
			var heard = new List<string>();
			panel.AddEventListener(TouchEvent.TOUCH_BEGIN, (TouchEventHandler)((sender, e) => heard.Add("panel began under " + ((DisplayObject)e.Target).Name + " at " + e.LocalX + "," + e.LocalY)));
			button.AddEventListener(TouchEvent.TOUCH_END, (TouchEventHandler)((sender, e) => heard.Add("button ended")));
			button.TouchTap += (sender, e) => heard.Add("button tapped");
			component.Stage.CaptureTouchMove += (sender, e) => heard.Add("stage followed finger " + e.TouchPointID);

			// 160,170 lies inside the button, which spans 150 to 190 globally (panel at 100 plus
			// button at 50, 40 wide). The panel's listener reads 60,70, the touch point less the
			// panel's 100,100 offset, so the coordinates are in the panel's space.
			Assert.True(Touch(InputManager.InputEventType.Touchpad_Began, 3, 160, 170));
			this.world.Update(0.1);
			this.world.Update(0.1);
			Assert.True(Touch(InputManager.InputEventType.Touchpad_Moved, 3, 165, 170));
			this.world.Update(0.1);
			Assert.True(Touch(InputManager.InputEventType.Touchpad_Ended, 3, 165, 170));
			this.world.Update(0.1);
			Assert.False(Touch(InputManager.InputEventType.Touchpad_Moved, 3, 165, 170));

			// Begin bubbles to the panel with the button as target. The stage follows finger 3
			// while it moves. End and then tap go to the button because the touch began and ended
			// on it.
			Assert.Equal(new[] { "panel began under button at 60,70", "stage followed finger 3", "button ended", "button tapped" }, heard);
		}
	

		[Fact]
		public void ATouchEndingOffItsObjectDoesNotTapItAndOneOverNothingGoesToTheStage()
		{
			var component = this.PlayingUIRoot(out var panel, out var button);
			var heard = new List<string>();
			TouchEventHandler listen(string name) => (sender, e) => heard.Add(name + " " + e.type + " of " + ((DisplayObject)e.Target).Name);
			foreach (var type in new[] { TouchEvent.TOUCH_BEGIN, TouchEvent.TOUCH_END, TouchEvent.TOUCH_TAP })
			{
				button.AddEventListener(type, listen("button"));
				component.Stage.AddEventListener(type, listen("stage"));
			}
			panel.TouchTap += (sender, e) => heard.Add("panel tapped");

			Touch(InputManager.InputEventType.Touchpad_Began, 3, 160, 170);
			this.world.Update(0.1);
			// 250,250 is inside the panel (100 to 300) but outside the button, so the end goes to
			// the panel. Neither gets a tap: the button did not see the end, and the panel did not
			// see the begin.
			Touch(InputManager.InputEventType.Touchpad_Ended, 3, 250, 250);
			this.world.Update(0.1);
			Assert.Equal(new[] { "button touchBegin of button", "stage touchBegin of button", "stage touchEnd of panel" }, heard);

			heard.Clear();
			component.Stage.Name = "stage";
			// 10,10 lies outside every child, so the stage itself is the target of the touch.
			Touch(InputManager.InputEventType.Touchpad_Began, 4, 10, 10);
			this.world.Update(0.1);
			Assert.Equal(new[] { "stage touchBegin of stage" }, heard);
		}


		[Fact]
		public void AKeyPressTheProgramSimulatesReachesTheStagesKeyDownListeners()
		{
			var component = this.PlayingUIRoot(out _, out _);
			int keysDown = 0;
			component.Stage.AddEventListener(KeyboardEventArgs.KEY_DOWN, (EventHandler)((sender, e) => keysDown++));

			// Press and release of Esc give a single KEY_DOWN; the release adds nothing to the
			// count.
			InputManager.Instance.SimulateInputEvent(InputManager.InputEventType.Key_Pressed, (int)InputManager.Key.Esc, 0, 0, InputManager.TransformPosition.NONE);
			InputManager.Instance.SimulateInputEvent(InputManager.InputEventType.Key_Released, (int)InputManager.Key.Esc, 0, 0, InputManager.TransformPosition.NONE);

			Assert.Equal(1, keysDown);
		}

		/// <summary>
		/// A playing UI root holding an object dragged by finger 3 and, at 100,100 (50 square), a
		/// target that takes drops.
		/// </summary>
		private SWFComponent Dragging(out DisplayObjectContainer target)
		{
			var component = this.AddUIRoot();
			this.world.Update(0.1);
			var root = (DisplayObjectContainer)component.Stage.Children[0];
			var dragged = new DisplayObjectContainer { Width = 10, Height = 10 };
			target = new DisplayObjectContainer { X = 100, Y = 100, Width = 50, Height = 50, AllowDrop = true };
			root.AddChild(dragged);
			root.AddChild(target);
			// Finger 3 begins dragging the 10 by 10 object from 5,5, before any touch goes through
			// the stage. The target spans 100 to 150 on each axis and allows drops.
			dragged.BeginDragDrop(new TouchEventArgs(3, TouchEvent.TOUCH_BEGIN, new Vector2(5, 5), Vector2.Zero, Vector2.Zero), new DragEventArgs.SEntities.DragData());
			return component;
		}

		private static TouchEventArgs Finger3(string type, float x, float y)
		{
			return new TouchEventArgs(3, type, new Vector2(x, y), Vector2.Zero, Vector2.Zero);
		}

		[Fact]
		public void ADragEndedOverNoTargetLetsGoOfTheStagesTouches()
		{
			var component = this.Dragging(out var target);
			int entered = 0;
			target.DragEnter += (sender, e) => entered++;

			// The finger ends at 300,10, outside the target, and the move afterwards to 120,120
			// over the target raises no DragEnter, since the drag has already ended.
			component.Stage.DispatchTouchEnd(Finger3(TouchEvent.TOUCH_END, 300, 10));
			component.Stage.DispatchTouchMove(Finger3(TouchEvent.TOUCH_MOVE, 120, 120));

			Assert.Equal(0, entered);
		}

		[Fact]
		public void ATargetThatRefusesTheDragIsNotDroppedOn()
		{
			var component = this.Dragging(out var target);
			int dropped = 0;
			target.DragDrop += (sender, e) => dropped++;

			// The move to 120,120 and the end there both lie over the target, but no DragEnter
			// listener accepts the drag, and the test asserts that no DragDrop follows.
			component.Stage.DispatchTouchMove(Finger3(TouchEvent.TOUCH_MOVE, 120, 120));
			component.Stage.DispatchTouchEnd(Finger3(TouchEvent.TOUCH_END, 120, 120));

			Assert.Equal(0, dropped);
		}

		[Fact]
		public void ABitmapKeepsItsOwnColourTransformWhenDrawnInATintedParent()
		{
			var component = this.AddUIRoot();
			this.world.Update(0.1);
			var own = new Ixtarex.Engine.UI.Flash.Geom.ColorTransform(1, 0.5f, 0.5f, 1);
			var tinted = new Sprite { ColorTransform = new Ixtarex.Engine.UI.Flash.Geom.ColorTransform(0.2f, 1, 1, 1) };
			var bitmap = new Bitmap(new BitmapData(4, 4)) { ColorTransform = own };
			tinted.AddChild(bitmap);
			((DisplayObjectContainer)component.Stage.GetChildAt(0)).AddChild(tinted);

			component.OnRender(default(RenderInfo));

			// Rendering inside the sprite with its own colour transform leaves the bitmap's
			// transform property equal to the one assigned to it.
			Assert.Equal(own, bitmap.ColorTransform);
		}

		[Fact]
		public void AClipSentToAFrameRunsThatFramesScript()
		{
			var component = this.AddUIRoot();
			this.world.Update(0.1);
			var clip = new MovieClip();
			var ran = new List<int>();
			clip.AddFrameScript(2, () => ran.Add(2));
			clip.AddFrameScript(3, () => ran.Add(3));
			((DisplayObjectContainer)component.Stage.GetChildAt(0)).AddChild(clip);

			// Jumping to frame 2 runs that frame's script, and the one update that follows does
			// not run frame 3's, so only 2 is recorded.
			clip.GotoAndPlay(2);
			clip.Play();
			this.world.Update(0.1);

			Assert.Equal(new[] { 2 }, ran);
		}

		[Fact]
		public void ARestartedTimerCountsItsIntervalAnew()
		{
			this.AddUIRoot();
			this.world.Update(0.1);
			// Not on game time: the 250 ms sleep passes the 200 ms interval, but Restart counts
			// the interval again from then, so the next update gives no tick.
			var timer = new Ixtarex.Engine.UI.Flash.Display.Timer(200);
			int ticks = 0;
			timer.Tick += (sender, e) => ticks++;
			timer.Start();
			Thread.Sleep(250);

			timer.Restart();
			this.world.Update(0.1);

			Assert.Equal(0, ticks);
		}

		/// <summary>
		/// Static because UnmanagedCallersOnly methods must be static and cannot capture a test's
		/// locals; every callback below appends to this one list.
		/// </summary>
		static readonly List<string> drawn = new List<string>();

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void RenderGraphics(IntPtr self, IntPtr renderHandler, IntPtr data) { drawn.Add("graphics"); }

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void BeginFilter(IntPtr self, IntPtr renderHandler, float x, float y, float width, float height) { drawn.Add("begin " + x + " " + y + " " + width + " " + height); }

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void AddFilter(IntPtr self, IntPtr renderHandler, IntPtr values, IntPtr record, int id)
		{
			// Records the filter id, the first byte of the record, and the first four bytes of
			// values read as a float.
			drawn.Add("filter " + id + " " + Marshal.ReadByte(record) + " " + BitConverter.Int32BitsToSingle(Marshal.ReadInt32(values)));
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void EndFilter(IntPtr self, IntPtr renderHandler, float x, float y, float width, float height) { drawn.Add("end"); }

		/// <summary>
		/// What is placed under the empty root is drawn, and an object that holds filters is
		/// drawn inside them, each filter handed to the native player as its record.
		/// </summary>
		[Fact]
		public void WhatIsPlacedUnderTheEmptyRootIsDrawnInsideItsFilters()
		{
			var component = this.AddUIRoot();
			this.world.Update(0.1);
			var panel = new Sprite { x = 10, y = 20 };
			panel.Graphics.BeginFill(0x336699);
			panel.Graphics.DrawRect(0, 0, 30, 40);
			panel.Graphics.EndFill();
			((DisplayObjectContainer)component.Stage.GetChildAt(0)).AddChild(panel);
			var entries = new[] { "NativeGraphics_Render", "FlashEngine_BeginFilter", "FlashEngine_AddFilter", "FlashEngine_EndFilter" };
			drawn.Clear();
			// Each entry name is routed to the matching static callback through a function
			// pointer, whose signature has to match what the renderer passes.
			StandInOverrides.Set(entries[0], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr, void>)&RenderGraphics);
			StandInOverrides.Set(entries[1], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, float, float, float, float, void>)&BeginFilter);
			StandInOverrides.Set(entries[2], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr, IntPtr, int, void>)&AddFilter);
			StandInOverrides.Set(entries[3], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, float, float, float, float, void>)&EndFilter);
			try
			{
				component.OnRender(default(RenderInfo));
				// With no filters, rendering the panel makes a single graphics call.
				Assert.Equal(new[] { "graphics" }, drawn);

				drawn.Clear();
				panel.filters = new Filter[] { new BlurFilter(3, 5), new GlowFilter() };
				component.OnRender(default(RenderInfo));
				// The panel is drawn between one begin and one end at its own 10,20 and size, with
				// one AddFilter call per filter in array order, ids counting from 1.
				Assert.Equal(new[] { "begin 10 20 " + panel.Width + " " + panel.Height, "filter 1 1 3", "filter 2 2 4", "graphics", "end" }, drawn);
			}
			finally
			{
				// Each entry is reset to IntPtr.Zero even if an assert fails, so later renders in
				// other tests do not call into this test's callbacks.
				foreach (string entry in entries)
					StandInOverrides.Set(entry, IntPtr.Zero);
			}
		}
	}
}
