/*
 * Checks that a group of per-colour containers, whose only container is disabled, is itself
 * disabled once its object becomes active.
 */
using System.Collections.Generic;
using Game.Scripts.ChameleonBox;
using Game.Scripts.ColorMixerLevelMechanic;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// A group of per-colour containers is on while one of its containers is on.
	/// </summary>
	public class ValueByBallColorContainerGroupTests
	{
		public ValueByBallColorContainerGroupTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void AGroupWhoseContainersAreAllOffWhenItStartsIsOff()
		{
			var groupObject = new GameObject("Group");
			groupObject.SetActive(false);
			var container = groupObject.AddComponent<ColorByBallColorContainer>();
			container.Enabled = false;
			var group = groupObject.AddComponent<ValueByBallColorContainerGroup>();
			group.Containers = new List<ValueByBallColorContainer> { container };

			// The container is disabled and the group's list is set while the object is inactive,
			// so activating it here is the step under test.
			groupObject.SetActive(true);

			Assert.False(group.Enabled);
		}
	}
}
