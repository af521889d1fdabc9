/*
 * Runs as an asynchronous command that takes a typed argument. Callers fill a nested Parameters
 * object, which holds a CharacterData and an int content level, and pass it to ExecuteAsync. The
 * command keeps a readonly MainMenu field.
 */
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using Game.DataTables;
using UserInterface.Commands;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public class ShowNewCharacter : AsyncCommand<ShowNewCharacter.Parameters>
    {
        /// <summary>
        /// Readonly, so it can be assigned only during construction.
        /// </summary>
        private readonly MainMenu mainMenu;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowNewCharacter(MainMenu mainMenu)
        {
        }

        /// <summary>
        /// Holds the argument ExecuteAsync receives. For example: new ShowNewCharacter.Parameters {
        /// Character = data, contentLevel = 3 }.
        /// </summary>
        public class Parameters
        {
            /// <summary>
            /// The setter has no access modifier, so it is public. A freshly created Parameters has
            /// Character set to null until a caller assigns it.
            /// </summary>
            public CharacterData Character { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

            /// <summary>
            /// The player's content level when the character was found.
            /// </summary>
            public int contentLevel;

            /// <summary>
            /// The public parameterless constructor is what lets the object-initializer syntax
            /// work.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Parameters()
            {
            }
        }

        /// <summary>
        /// Receives the typed Parameters instead of the parameterless overload that AsyncCommand
        /// offers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync(ShowNewCharacter.Parameters parameter)
        {
        }
    }
}
