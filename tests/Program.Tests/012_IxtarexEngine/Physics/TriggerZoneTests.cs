using System.Collections.Generic;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// A box trigger zone tells when one of its targets, found by path, is inside the box around the
	/// zone's object, once while it stays there, and when that target stops being active.
	/// </summary>
	public class TriggerZoneTests
	{
		[Fact]
		public void ATargetInsideTheBoxEntersOnceAndExitsWhenItIsDisabled()
		{
			GameRun.InWorld(application =>
			{
				System.Func<string, float, GameObject> place = (name, x) =>
				{
					var placed = new GameObject(name);
					application.World.Root.AddChild(placed);
					placed.WorldPosition = new Vector3(x, 0.5f, 0);
					return placed;
				};
				var holder = place("zone", 10);
				var inside = place("inside", 11);
				place("outside", 13);

				var zone = holder.AddComponent<TriggerZoneBoxComponent>();
				zone.Zone = new AxisBox3(new Vector3(-2, -2, -2), new Vector3(2, 2, 2));
				zone.TargetPaths = new List<string> { "/inside", "/outside", "/nowhere" };
				var entered = new List<string>();
				var exited = new List<string>();
				zone.Entered += (sender, e) => entered.Add(e.GameObject.Name);
				zone.Exited += (sender, e) => exited.Add(e.GameObject.Name);

				zone.OnUpdate();
				zone.OnUpdate();
				Assert.Equal(new[] { "inside" }, entered);
				Assert.Empty(exited);

				inside.Enabled = false;
				zone.OnUpdate();
				Assert.Equal(new[] { "inside" }, exited);
			});
		}

		/// <summary>
		/// A target exits when it leaves the box and enters again when it comes back, unless the
		/// zone triggers once a target; a target that is inactive inside the box raises nothing.
		/// </summary>
		[Theory]
		[InlineData(false, new[] { "in mover", "out mover", "in mover" })]
		[InlineData(true, new[] { "in mover", "out mover" })]
		public void ATargetExitsWhenItLeavesTheBoxAndAnInactiveOneRaisesNothing(bool oncePerTarget, string[] expected)
		{
			GameRun.InWorld(application =>
			{
				var holder = new GameObject("zone");
				var mover = new GameObject("mover");
				var sleeper = new GameObject("sleeper") { Enabled = false };
				foreach (var placed in new[] { holder, mover, sleeper })
					application.World.Root.AddChild(placed);
				var zone = holder.AddComponent<TriggerZoneBoxComponent>();
				zone.Zone = new AxisBox3(new Vector3(-2, -2, -2), new Vector3(2, 2, 2));
				zone.TargetPaths = new List<string> { "/mover", "/sleeper" };
				zone.TriggerOncePerTarget = oncePerTarget;
				var heard = new List<string>();
				zone.Entered += (sender, e) => heard.Add("in " + e.GameObject.Name);
				zone.Exited += (sender, e) => heard.Add("out " + e.GameObject.Name);

				zone.OnUpdate();
				zone.OnUpdate();
				mover.WorldPosition = new Vector3(5, 0, 0);
				zone.OnUpdate();
				zone.OnUpdate();
				mover.WorldPosition = Vector3.Zero;
				zone.OnUpdate();
				zone.OnUpdate();

				Assert.Equal(expected, heard);
			});
		}
	}
}
