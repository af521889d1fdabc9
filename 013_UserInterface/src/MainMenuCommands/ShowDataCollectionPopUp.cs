using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Game;
using Game.DataTables;
using UserInterface.Commands;
using UserInterface.Components;

namespace UserInterface.MainMenuCommands
{
    public class ShowDataCollectionPopUp : AsyncCommand
    {
        private readonly UIMenu menu;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowDataCollectionPopUp(UIMenu menu)
        {
            this.menu = menu;
        }

        /// <summary>
        /// The data-collection popup opens on the stack of the menu it is shown over.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
            menu.MenuStack.Push("ii_data_choice_menu");
        }
    }
}
