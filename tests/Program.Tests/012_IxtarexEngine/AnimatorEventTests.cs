using System.Collections.Generic;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// E05: an animation event names the object whose animator raised it and the clip that was
	/// playing, so one handler shared by several animators (the global one) tells their events apart.
	/// </summary>
	public class AnimatorEventTests
	{
		[Fact]
		public void TheGlobalHandlerHearsWhichObjectRaisedEachEvent()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			var heard = new List<string>();
			var first = new GameObject("First").AddComponent<Animator>();
			var second = new GameObject("Second").AddComponent<Animator>();
			// Other tests' animators may raise events meanwhile: only these two are recorded.
			AnimatorEventHandler handler = (sender, e) =>
			{
				if (sender == first || sender == second)
					heard.Add(e.GameObject.Name + ":" + e.ClipName + ":" + e.Name);
			};

			first.Play("jump");
			BaseAnimatorComponent.GlobalEventHandler += handler;
			try
			{
				first.Send("hit");
				second.Send(AnimatorEventArgs.ClipEnd);
			}
			finally
			{
				BaseAnimatorComponent.GlobalEventHandler -= handler;
			}

			Assert.Equal(new[] { "First:jump:hit", "Second::" + AnimatorEventArgs.ClipEnd }, heard);
		}

		/// <summary>
		/// Raises events as the native animator does.
		/// </summary>
		class Animator : EmbeddedAnimatorComponent
		{
			public void Send(string name) => RaiseAnimatorEvent(new AnimatorEventArgs(name, 0f));
		}
	}
}
