using System;
using System.Runtime.CompilerServices;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    public class ShowAvatarSetup : Command
    {
        /// <summary>
        /// Readonly, so this delegate is fixed at construction and stays the same for the command's
        /// whole lifetime.
        /// </summary>
        private readonly Func<bool> condition;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowAvatarSetup(Func<bool> condition)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Execute()
        {
        }
    }
}
