/*
 * Describes one album page: its characters, location, character type and order. The title key and
 * photo come from the first AlbumPageDataTable found, which is looked up again on every read.
 */
using System.Collections.Generic;
using Game.Components;
using Game.DataTables;
using static Game.DataTables.AlbumPageDataTable;
using static Game.DataTables.CampaignDataTable;

namespace Game.Album
{
    public class AlbumPageData
    {
        public const int maxCharactersOnPage = 12;

        public IReadOnlyList<CharacterData> CharactersOnPage { get; private set; }

        public CampaignDataTable.LocationData Location { get; private set; }
        public CharacterType CharacterType { get; private set; }
        public int Order { get; private set; }

        /// <summary>
        /// Compares against the localization id that the table gives for this page's character
        /// type.
        /// </summary>
        public bool IsIslandPage => LocalizationId == "AlbumPageIsland";
        public string LocalizationId => albumPageTable.GetLocalizedTitle(CharacterType);
        public string PhotoId => albumPageTable.GetPageMaterial(CharacterType); 
        public string LocalizedTitle { get; }

        private AlbumPageDataTable albumPageTable => Find.First<AlbumPageDataTable>();

        public AlbumPageData(IEnumerable<CharacterData> charactersOnPage, LocationData location, CharacterType characterType, int order)
        {
            // A List input is wrapped read-only without a copy, so later changes to that list show
            // through. Any other sequence is copied first.
            if(charactersOnPage is List<CharacterData> characterList) { CharactersOnPage = characterList.AsReadOnly(); } else { CharactersOnPage = new List<CharacterData>(charactersOnPage).AsReadOnly(); };
            Location = location;
            CharacterType = characterType;
            Order = order;
        }
    }
}
