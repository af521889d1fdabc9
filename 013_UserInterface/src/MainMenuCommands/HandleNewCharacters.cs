/*
 * Shows the new-character screen for one character that progression reports as new in the
 * character-on-start narrative mode, then marks that character as checked and sends a tracking
 * event. HandleNewCharactersAsync sorts the candidates so that non-fighters come first and hands
 * the first one to the injected ShowNewCharacter command, with a continue button and a fixed
 * continue trigger. The character is recorded as checked only after that screen's task completes.
 * Execute is called at the end whether or not a candidate was found.
 */
using System.Runtime.CompilerServices;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Game.Components;
using Game.DataTables;
using Game.Narrative;
using Ixtarex.Engine.UI.Diagnostics;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    public class HandleNewCharacters : AsyncCommand
    {
        private readonly ShowNewCharacter showNewCharacter;

        [Debug("Inventory")]
        public static bool DisableGetCharacter { set; private get; }

        /// <summary>
        /// Calls to Track are compiled only in builds that define ANALYTICS or PROD. In other
        /// builds the call near the end of HandleNewCharactersAsync, including the evaluation of
        /// its argument, is removed.
        /// </summary>
        [Conditional("ANALYTICS"), Conditional("PROD")]
        private static void Track(CharacterData rewardedCharacter)
        {
            // Three specific characters each have their own tracking call, and every other name
            // falls to the default call.
            switch (rewardedCharacter.name)
            {
                case Character.KINGURGORGON:
                    TrackingAccount.getCharacterOnStart1_Stauff();
                    break;
                case Character.GREMLINGROWLIE:
                    TrackingAccount.getCharacterOnStart1_Scott();
                    break;
                case Character.FROSTYFURIE:
                    TrackingAccount.getCharacterOnStart1_Saketzu();
                    break;
                default:
                    TrackingAccount.getCharacterOnStart1();
                    break;
            }
        }

        public HandleNewCharacters(ShowNewCharacter showNewCharacter)
        {
            this.showNewCharacter = showNewCharacter;
        }

        private async Task HandleNewCharactersAsync()
        {
            var progression = PlayerSave.Progression;

            var narrativeMode = NarrativeMode.CharacterOnStart;

            // OrderBy is stable, so non-FIGHTER candidates (key 0) come before fighters (key 1)
            // and keep their original order within each group. For example, [fighter A,
            // non-fighter B, fighter C] yields B. FirstOrDefault gives null when the list is
            // empty.
            CharacterData rewardedCharacter = progression.CheckNewCharacters(narrativeMode).OrderBy(ch => ch.type == Game.DataTables.CharacterDataType.FIGHTER ? 1 : 0).FirstOrDefault();

            // If any new characters were not yet checked
            if (rewardedCharacter != null)
            {
                ShowNewCharacter.Parameters parameters = new ShowNewCharacter.Parameters
                {
                    contentLevel = PlayerSave.ContentLevel,
                    rewardedCharacter = rewardedCharacter,
                    showContinue = true,
                    continueTrigger = "Menu_NewCharacterOnStart"
                };

                // The screen is awaited so the character is marked checked only after it finishes.
                // If the screen's task throws, SetCharacterChecked and Track are not reached and
                // the character stays unchecked.
                await showNewCharacter.Execute(parameters);

                progression.SetCharacterChecked(rewardedCharacter.name);

                Track(rewardedCharacter);
            }

            // This call is reached on both paths, including when no character was new.
            Execute();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
