using System.Collections.Generic;
using System.Linq;
using Game.DataTables;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The map's shared lookups and the templates of its effects.
    /// </summary>
    public static class CampaignMapUtilities
    {
        public static string FlashParticlesTemplate { get; set; }

        public static string StateRevealParameters { get; set; }

        /// <summary>
        /// The characters whose main POI belongs to the narrative.
        /// </summary>
        public static IEnumerable<CharacterData> GetCharactersFromNarrative(string narrativeId)
        {
            return Find.First<CharacterDataTable>()?.Items.Where(character => character.MainPoiOfCharacter?.POIData?.Narrative == narrativeId)
                ?? Enumerable.Empty<CharacterData>();
        }
    }
}
