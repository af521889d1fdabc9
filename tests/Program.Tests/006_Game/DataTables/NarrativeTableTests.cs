/*
 * Builds narrative tables straight from step lists, with no world running, then checks the final
 * mesh, the lookup by id and the rejection of a repeated id.
 */
using System;
using Game.DataTables;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// A narrative's steps, found by id, and the mesh its spot ends with.
	/// </summary>
	public class NarrativeTableTests
	{
		/// <summary>
		/// Mesh defaults to null, so a step built without one has no mesh, unlike step c's empty
		/// string.
		/// </summary>
		static NarrativeStep Step(string id, NarrativeStepType type, string mesh = null) =>
			new NarrativeStep { Id = id, Type = type, Mesh = mesh };

		[Fact]
		public void TheFinalMeshIsTheLastMeshOfAStepThatBuildsAndIdsAreOnlyOnce()
		{
			var table = new NarrativeTable("park", new[]
			{
				Step("a", NarrativeStepType.Action, "Park_Broken"),
				Step("b", NarrativeStepType.LevelReady, "Park_Half"),
				Step("c", NarrativeStepType.ActionPhase, ""),
				Step("d", NarrativeStepType.Action),
			});
			// Park_Half is expected: the mesh of b is not replaced by c's empty mesh or d's
			// missing one.
			Assert.Equal("Park_Half", table.FinalMesh);
			Assert.Same(table.Steps[2], table.StepsByID["c"]);
			Assert.Null(new NarrativeTable("empty", new[] { Step("a", NarrativeStepType.Action) }).FinalMesh);

			var repeated = Assert.ThrowsAny<Exception>(() => new NarrativeTable("park", new[]
			{
				Step("a", NarrativeStepType.Action), Step("b", NarrativeStepType.Action), Step("a", NarrativeStepType.Action),
			}));
			// The constructor throws, and its message names the repeated id in brackets.
			Assert.Contains("[a]", repeated.Message);
		}
	}
}
