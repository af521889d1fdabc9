using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game.Scripts;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using UserInterface.Commands;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    // This commands will show what's new screen based on config settings
    public class ShowWhatsNewCommand: AsyncCommand
    {
        // Set to true in QA to see screen faster
        [Debug("Popup")]
        public static bool IsShowWhatsNewScreenForced { set; private get; }

        /// <summary>
        /// Debug entry in the Popup group. Being static, it can be called without an instance of
        /// the command.
        /// </summary>
        [Debug("Popup")]
        public static void ShowWhatsNewScreen()
        {
        }

        private string LastVersion
        {
            get;
        }

        private bool IsEnabled
        {
            get;
        }

        private void SaveCurrentVersion()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
