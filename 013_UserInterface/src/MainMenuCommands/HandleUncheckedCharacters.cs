/*
 * Shows the new-character screen for the first character that progression reports in
 * CharacterUnlocked mode, and marks it checked once that screen's task finishes.
 * HandleUncheckedCharactersAsync calls Execute only when no such character exists, so showing a
 * character ends the method without that call.
 */
using System.Runtime.CompilerServices;
using System;
using System.Linq;
using System.Threading.Tasks;
using Game;
using Game.Components;
using Game.DataTables;
using Game.Narrative;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    public class HandleUncheckedCharacters : AsyncCommand
    {
        private readonly ShowNewCharacter showNewCharacter;
       
        public HandleUncheckedCharacters(ShowNewCharacter showNewCharacter)
        {
            this.showNewCharacter = showNewCharacter;
        }

        private async Task HandleUncheckedCharactersAsync()
        {
            Progression progression = PlayerSave.Instance.Progression;

            // No ordering is applied here, so the first candidate in list order is taken. The
            // result is null when there are none.
            CharacterData rewardedCharacter = progression.CheckNewCharacters(NarrativeMode.CharacterUnlocked).FirstOrDefault();

            // If any new characters were not yet checked
            if (rewardedCharacter != null)
            {
                ShowNewCharacter.Parameters parameters = new ShowNewCharacter.Parameters
                {
                    contentLevel = PlayerSave.Instance.ContentLevel,
                    Character = rewardedCharacter,
                };

                // The character is marked checked only after this awaited screen completes. A
                // fault from the screen leaves it unchecked.
                await showNewCharacter.ExecuteAsync(parameters);

                progression.SetCharacterChecked(rewardedCharacter.Name);
            }
            else
            {
                Execute();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
