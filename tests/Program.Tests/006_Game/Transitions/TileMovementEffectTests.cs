using System.Collections.Generic;
using Game.BoardEffects;
using Game.Scripts;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Transitions
{
	/// <summary>
	/// The tile movement effect sways the tiles of a magnetic field with a pair of waves, the
	/// second at the field's amplitude.
	/// </summary>
	public class TileMovementEffectTests
	{
		[Fact]
		public void AMagneticWaveSwaysItsTilesAtTheGivenAmplitude()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			var tiles = new List<Tile>();
			foreach (var position in new[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f) })
			{
				var tileObject = new GameObject("Tile") { Enabled = false };
				tileObject.WorldPosition = position;
				tileObject.AddComponent<MaterialComponent>();
				tileObject.AddComponent<RigidBody2D>();
				tiles.Add(tileObject.AddComponent<Tile>());
			}
			var effect = new TileMovementEffect();

			effect.AddMagneticWave(new Vector3(0f, 0f, 0f), tiles, 2f, 0.5f, 0.1f);

			Assert.NotNull(effect.MagneticWave);
			Assert.Equal(0.5f, effect.MagneticWave[1].Amplitude);
			Assert.Equal(tiles, effect.MagneticWave[1].AffectedTiles);
		}
	}
}
