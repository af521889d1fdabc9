using System.Collections.Generic;

namespace Game.Components
{
	/// <summary>
	/// Changes to the campaign's customization levels (POI id to the level of its customization;
	/// -1 when none is set). The levels are never changed in place: a valid change gives a new map.
	/// </summary>
	public static class CustomizationExtensions
	{
		/// <summary>
		/// Sets the POI of the given customization to that customization's index.
		/// </summary>
		public static (IReadOnlyDictionary<string, int> result, string description) UpdateCustomizationIfValid(this IReadOnlyDictionary<string, int> customizations, POIAndCustomization poiAndCustomization)
		{
			return customizations.UpdateCustomizationIfValid(poiAndCustomization.POI.POI, poiAndCustomization.CustomizationIndex);
		}

		/// <summary>
		/// A new map with the POI at the given level, or null (with the reason) when the campaign
		/// does not know the POI.
		/// </summary>
		public static (IReadOnlyDictionary<string, int> result, string description) UpdateCustomizationIfValid(this IReadOnlyDictionary<string, int> customizations, string poiId, int level)
		{
			if (poiId == null || !customizations.TryGetValue(poiId, out int previous))
			{
				return (null, $"Unknown POI {poiId}");
			}

			var result = new Dictionary<string, int>();
			foreach (var pair in customizations)
			{
				result[pair.Key] = pair.Value;
			}

			result[poiId] = level;
			return (result, $"POI {poiId} customization {previous} -> {level}");
		}
	}
}
