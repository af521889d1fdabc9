/*
 * Runs as a synchronous Command that pushes the "AvatarSetup" menu onto the global MenuStack only
 * when a caller-supplied predicate returns true at the moment Execute runs.
 */
using System;
using System.Runtime.CompilerServices;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    public class ShowAvatarSetup : Command
    {
        /// <summary>
        /// The predicate is stored rather than evaluated, so each Execute sees the state current at
        /// that call, not at construction.
        /// </summary>
        private readonly Func<bool> condition;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowAvatarSetup(Func<bool> condition)
        {
            // Nothing checks for null here. A null delegate makes the call in Execute throw
            // NullReferenceException.
            this.condition = condition;
        }

        /// <summary>
        /// The avatar setup screen opens when the condition holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Execute()
        {
            if (condition())
            {
                // Uses the singleton MenuStack.Instance, not a stack belonging to a particular
                // menu.
                Ixtarex.Engine.UI.Controls.MenuStack.Instance.Push("AvatarSetup");
            }
        }
    }
}
