/*
 * A generic decorator that, on skill cluster activation, adds a new TCommponent to every level
 * tile that lacks one and is not a shadow tile. The Level is found through the game's component
 * finder on each access. New components are created with their parameterless constructor through
 * Activator.
 */
using Ixtarex.Engine;
using System.Collections.Generic;
using Game.Scripts.TapLogic;
using Game.Scripts;
using Ixtarex.Aspects;

namespace Game.Characters.Animators.Decoration
{
	public class ComponentAdder<TCommponent> : Decorator, IFastAccess where TCommponent : Component
	{
		private Level Level
		{
			get
			{
				return Game.Components.Find.First<Level> ();
			}
		}

		public override void OnSkillClusterActivated (Cluster cluster)
		{
			base.OnSkillClusterActivated (cluster);

			var tiles = Level.AllTiles;
			tiles.ForEach (TryAddComponent);
		}

		private void TryAddComponent (Tile tile)
		{
			// Checking first keeps repeated activations from adding a second component to the same
			// tile.
			var doesntHaveComponent = tile.GetComponent<TCommponent> () == null;
			var isNotShadowTile = tile.GetComponent<ShadowTile> () == null;
			var hasCorrectTileType = 
			doesntHaveComponent && 
			isNotShadowTile;
			if (hasCorrectTileType)
			{
				var component = System.Activator.CreateInstance<TCommponent> ();
				tile.GameObject.AddComponent (component);
			}
		}

		public ComponentAdder()
		{
			InitFastAccess();
		}

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// Because the class is generic, this hands the write to the shared FastAccess helper
			// with the map instead of using a switch per field.
			FastAccess.SetFastValue<ComponentAdder<TCommponent>>(__FastAccessMap, this, token, level, value);
		}


		static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
