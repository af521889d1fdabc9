/*
 * Checks that the editor helpers for spawning points and force fields raise OnChanged when what
 * they show changes, and stop once disposed, and that LevelEditorHelper shapes colliders from a
 * list of points. Each helper is made over one target and listens to it from then until Dispose.
 */
using System;
using Game.Scripts;
using Game.Scripts.Spawning;
using Game.Utils;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// The level editor hears of the changes of the spawning points and force fields it shows,
	/// while it listens and no longer.
	/// </summary>
	public class LevelEditorTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so the native entries are mapped before every
		/// test makes its objects.
		/// </summary>
		public LevelEditorTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		/// <summary>
		/// An empty component type, so a second object of the same type can be added beside the one
		/// the field holds.
		/// </summary>
		sealed class Interpolator : Component
		{
		}

		[Fact]
		public void TheEditorHearsOfASpawningPointsChangesWhileItListens()
		{
			// Not started: the point needs a level to start in, and the editor shows it as it is.
			var point = new GameObject("Point") { Enabled = false }.AddComponent<SpawningPoint>();
			var helper = new SpawningPointEditorHelper(point);
			int changes = 0;
			Action count = () => changes++;
			Action other = () => { };

			// Two handlers are added so that removing one of them can be seen to leave the other
			// still called.
			helper.OnChanged += count;
			helper.OnChanged += other;
			point.Name = "Top";
			Assert.Equal(1, changes);

			helper.OnChanged -= other;
			point.InitialForce = 2f;
			Assert.Equal(2, changes);

			// After Dispose the helper no longer passes on the point's changes, so the count stays
			// at 2.
			helper.Dispose();
			point.Name = "Right";
			Assert.Equal(2, changes);
		}

		[Fact]
		public void AForceFieldTellsOnlyOfItsInterpolatorComingAndGoing()
		{
			var fieldObject = new GameObject("Field");
			fieldObject.AddComponent<PolygonCollider2D>();
			var field = fieldObject.AddComponent<ForceField>();
			var interpolator = new Interpolator();
			field.VelocityInterpolator = interpolator;
			var helper = new ForceFieldEditorHelper(field);
			int changes = 0;
			helper.OnChanged += () => changes++;

			// This is a new Interpolator, not the field's VelocityInterpolator, so it is not
			// counted.
			fieldObject.AddComponent<Interpolator>();
			Assert.Equal(0, changes);
			// Adding and then removing the field's own interpolator counts one change each, giving
			// 2.
			fieldObject.AddComponent(interpolator);
			fieldObject.RemoveComponent(interpolator);
			Assert.Equal(2, changes);

			helper.Dispose();
			fieldObject.AddComponent(interpolator);
			Assert.Equal(2, changes);
		}

		[Fact]
		public void TheEditorsPointsShapeTheCollidersAndTheFieldTellsOfItsNewShape()
		{
			var fieldObject = new GameObject("Field");
			fieldObject.AddComponent<PolygonCollider2D>();
			var helper = new ForceFieldEditorHelper(fieldObject.AddComponent<ForceField>());
			int changes = 0;
			helper.OnChanged += () => changes++;

			LevelEditorHelper.SetTriggerAreaPoints(fieldObject, new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 2) }, new Vector2(1, 1));
			Assert.Equal(1, changes);

			var boxObject = new GameObject("Box");
			var box = boxObject.AddComponent<BoxCollider2D>();
			// The points span x from -1 to 3 and y from 2 to 5, so the expected size is 4 by 3.
			LevelEditorHelper.SetPointsForBoxCollider(boxObject, new[] { new Vector2(-1, 2), new Vector2(3, 5), new Vector2(0, 4) }, new Vector2(1, 0));
			Assert.Equal(new Vector2(4, 3), box.Size);
		}
	}
}
