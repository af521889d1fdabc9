/*
 * Loads a character icon into a render clip. The caller sets CharacterId, Render and
 * CancellationToken before calling LoadIcon. The icon clip is spawned and the data looked up only
 * when the id differs from the cached data. The icon component is then spawned unless cancellation
 * was requested or the clip is missing.
 */
using System.Threading;
using System.Threading.Tasks;
using Game.DataTables;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Screens.DegradingWinStreakEventScreen
{
    public class CharacterLoader
    {
        private MovieClip render;
        private CancellationToken cancellationToken;
        private CharacterData characterData;
        private string characterId;

        public string CharacterId
        {
            set { characterId = value; }
        }

        public MovieClip Render
        {
            set { render = value; }
        }

        public CancellationToken CancellationToken
        {
            set { cancellationToken = value; }
        }

        public async Task LoadIcon()
        {
            // Example: a first call with id "a" spawns the clip and caches the data. A second call
            // with "a" skips to getClip, and switching to "b" spawns again.
            if(characterData == null || characterData.Id != characterId)
            {
                // Returning here leaves the cached data unchanged.
                if(cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                render.spawnClip("CharacterIcon", "Data/UI/Prefabs/CM_CharacterIcon", true, null, true);

                // If the lookup returns null, characterData stays null, so the next call takes
                // this branch again.
                characterData = GenericMenu.FindCharacterDataByCharacterId(characterId);
            }
            
            Ixtarex.Engine.GameObject characterIcon = render.getClip("CharacterIcon");
            
            // The token is checked again because cancellation can arrive after the spawn.
            if(!cancellationToken.IsCancellationRequested && characterIcon != null)
            {
                await characterIcon.spawnIconComponentFromCharacterData(characterData, null, null);
            }
        }
    }
}
