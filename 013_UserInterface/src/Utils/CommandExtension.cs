/*
 * Extension methods that let callers run a Command or a Command<TParameter> through TryExecute.
 * The generic form checks for null before executing, so calling it on a null command does nothing.
 */
using Ixtarex.Logs;
using UserInterface.Commands;
using System.Runtime.CompilerServices;

namespace UserInterface.Utils
{
    public static class CommandExtension
    {
        // Synchronous.
        [MethodImpl (MethodImplOptions.NoInlining)]
        public static void TryExecute (this Command command)
        {
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public static void TryExecute<TParameter> (this Command<TParameter> command, TParameter parameter)
        {
            if(command != null)
                command.Execute(parameter);
        }
    }
}
