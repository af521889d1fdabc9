using System;
using System.Collections.Generic;
using Game.Characters.Animators.Decoration;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Characters
{
	/// <summary>
	/// A character's skill effects taken in turn: the VfxCreatorCycler decorator hands each
	/// effect request to the next creator of its cycle, starting over after the last.
	/// </summary>
	public class VfxCreatorCyclerTests
	{
		private sealed class RecordingVfxCreator : Component, IVfxCreator
		{
			public readonly List<Vector3> Created = new List<Vector3>();

			public void CreateDelayedVfx(Func<Vector3> worldPositionProvider)
			{
				Created.Add(worldPositionProvider());
			}
		}

		public VfxCreatorCyclerTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void EachRequestGoesToTheNextCreatorOfTheCycleAndTheCycleStartsOver()
		{
			var character = new GameObject("Character");
			var first = character.AddComponent<RecordingVfxCreator>();
			var second = character.AddComponent<RecordingVfxCreator>();
			var cycler = character.AddComponent<VfxCreatorCycler>();
			cycler.VfxCreatorComponentCycle = new List<Component> { first, second };
			cycler.OnStart();

			for (int i = 1; i <= 3; i++)
			{
				var position = new Vector3(i, 0, 0);
				cycler.CreateDelayedVfx(() => position);
			}

			Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(3, 0, 0) }, first.Created);
			Assert.Equal(new[] { new Vector3(2, 0, 0) }, second.Created);
		}
	}
}
