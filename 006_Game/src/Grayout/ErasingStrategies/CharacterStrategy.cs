using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Components;
using Game.Components.CampaignMap;
using Ixtarex.Engine;

namespace Game.Grayout.ErasingStrategies
{
	/// <summary>
	/// Character stencil for grayout stencil system
	/// </summary>
	public class CharacterStrategy : IGrayoutErasingStrategy, IDisposable
	{
		/// <summary>
		/// Called when the strategy wants to activate the the stencil
		/// </summary>
		public event EventHandler<EraseEventArgs> OnActivate;

		/// <summary>
		/// Character file path to use for Character objects
		/// </summary>
		private const string kCharacterBdaeFileName = "Shaders/Character.bdae";

		/// <summary>
		/// Current active campaign map
		/// </summary>
		private readonly Map map;

		/// <summary>
		/// Character material
		/// </summary>
		private readonly string characterMaterialFileName;

		/// <summary>
		/// Initialization constructor
		/// </summary>
		/// <param name="map">Current campaign map</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CharacterStrategy(Map map)
		{
			this.map = map;

			// Subscribes in the constructor. Dispose must be called to detach, otherwise map.View
			// keeps this strategy reachable.
			this.map.View.CharacterShownEvent += MapCharacterShown;

			var simpleData = this.map.View.Data as SimpleCampaignMapViewData;
			// Falls back to the default shader path when the view data is not
			// SimpleCampaignMapViewData or its file name is null.
			characterMaterialFileName = simpleData?.Character.CharacterBdaeFileName ?? kCharacterBdaeFileName;
		}

		/// <inheritdoc />
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Dispose()
		{
			map.View.CharacterShownEvent -= MapCharacterShown;
		}

		/// <summary>
		/// Updates the character mesh to use a stencil clear shader
		/// </summary>
		/// <param name="characterObject">Character object</param>
		/// <param name="parentNode">Parent as node</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MapCharacterShown(GameObject characterObject, GameObject parentNode)
		{
			// With no subscriber, the materials are not collected at all.
			if (OnActivate == null)
			{
				return;
			}

			// SelectMany is lazy. EraseEventArgs copies it into a list, so providers are read
			// once, when the event fires.
			var materials = characterObject.GetComponents<IMaterialProvider>().SelectMany(provider => provider.Materials);

			OnActivate(this, new EraseEventArgs(characterObject, materials));
		}
	}
}
