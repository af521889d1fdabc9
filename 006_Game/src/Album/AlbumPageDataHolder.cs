/*
 * Builds the album's page list in a fixed order: human pages, minion pages, one page per island
 * character, then one page per event character. Pages are numbered by the order field. Each added
 * page increments it, and UpdateAlbumPageData resets it to 0 at the end, so the next rebuild
 * starts again at 0. Each page's location is the campaign's active location at the time the page
 * is built.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Game.Characters;
using Game.Components;
using Game.DataTables;
using Ixtarex.Aspects;

namespace Game.Album
{
    [ComponentSystem]
    public class AlbumPageDataHolder : ComponentSystem, IFastAccess
    {
        public List<AlbumPageData> AlbumPages { get; private set; } 

        private CharacterManager CharacterManager => Find.First<CharacterManager>();
        private Campaign Campaign => Find.First<Campaign>();

        private int order = 0;

        /// <summary>
        /// Repopulates the collections of album page data based on campaign progress.
        /// </summary>
        public void UpdateAlbumPageData()
        {
            // A new list is made on each call, so a rebuild replaces the earlier pages rather than
            // adding to them.
            AlbumPages = new List<AlbumPageData>();
            // Add human characters.
            AddPageOfTypes(CharacterType.TypeHuman);
            // Add minion characters.
            AddPageOfTypes(CharacterType.TypeMinion01, CharacterType.TypeMinion02, CharacterType.TypeMinion03, CharacterType.TypeMinion04);
            // Add islands.
            AddIslandCharacterPages();
            // Add event characters.
            AddEventPages();
            order = 0;
        }


        private void AddPageOfTypes(params CharacterType[] types)
        {
            List<CharacterData> charactersOnPage = new List<CharacterData>();

            foreach(CharacterData character in CharacterManager.AllCharacters)
            {
                // Skips characters of other types and event characters; event characters get their
                // own pages in AddEventPages.
                if(System.Array.IndexOf(types, character.CharacterType) < 0 || character.IsEventCharacter)
                    continue;

                charactersOnPage.Add(character);

                // A page holds at most 12 characters: 30 matching characters give pages of 12, 12
                // and the remaining 6.
                if(charactersOnPage.Count >= AlbumPageData.maxCharactersOnPage)
                {
                    // A page's type is the first listed type, so every minion page gets
                    // TypeMinion01.
                    AddPageWithCharacters(charactersOnPage, types[0]);

                    // The list can be reused because AddPageWithCharacters gives the page a copy.
                    charactersOnPage.Clear();
                }
            }

            if(charactersOnPage.Count > 0)
            {
                AddPageWithCharacters(charactersOnPage, types[0]);
            }
        }

        private void AddEventPages()
        {
            List<CharacterData> pageCharacters = new List<CharacterData>();
            foreach (CharacterData character in CharacterManager.AllCharacters)
            {
                if(character.IsEventCharacter)
                {
                    pageCharacters.Add(character);
                    // Each event character gets a page of its own, typed by that character's own
                    // type.
                    AddPageWithCharacters(pageCharacters, character.CharacterType);
                    pageCharacters.Clear();
                }
            }
        }

        private void AddPageWithCharacters(List<CharacterData> characters, CharacterType characterType)
        {
            AlbumPageData pageData = new AlbumPageData(new List<CharacterData>(characters), Campaign.CampaignDataTable.ActiveLocation, characterType, order);
            AlbumPages.Add(pageData);

            order++;
        }

        private void AddIslandCharacterPages()
        {
            foreach(CharacterData character in CharacterManager.AllCharacters)
            {
                if(!character.IsIslandCharacter)
                    continue;

                AlbumPageData pageData = new AlbumPageData(new List<CharacterData>() { character }, Campaign.CampaignDataTable.ActiveLocation, character.CharacterType, order);
                AlbumPages.Add(pageData);

                order++;
            }
        }
    }
}
