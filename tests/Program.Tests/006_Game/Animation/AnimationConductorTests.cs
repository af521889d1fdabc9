/*
 * Builds a photo object with an animator and an activation table outside any world, then
 * deactivates it. It checks that a conductor holding that activator plays no clip when it forwards
 * an event or a time step.
 */
using System.Collections.Generic;
using Game.Animation;
using Game.Scripts;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// A conductor forwards events and time to its active members; with none active it forwards
	/// nothing.
	/// </summary>
	public class AnimationConductorTests
	{
		public AnimationConductorTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void WithNoActiveMemberAnEventAndATimeReachNobody()
		{
			var photo = new GameObject("Photo");
			var animator = photo.AddComponent<AnimatorEvents>();
			var activator = photo.AddComponent<AnimationActivator>();
			activator.ActivationTable = new Dictionary<string, string> { { "reveal", "photo_reveal" } };
			// Enabling and then disabling leaves the activator inactive, so the conductor has no
			// active member.
			photo.SetActive(true);
			photo.SetActive(false);
			var conductor = new AnimationConductor();
			conductor.Add(activator);

			conductor.TriggerEvent("reveal");
			conductor.SetTime(0.5f);

			Assert.False(animator.IsPlayingClip("photo_reveal"));
		}
	}
}
