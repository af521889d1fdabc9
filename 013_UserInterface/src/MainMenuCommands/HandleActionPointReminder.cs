/*
 * Shows the task list when the main-menu state steps from Returned, using a three-value state
 * machine. EnterMainMenu passes GoToNextState to the event's state holder through Update.
 * GoToNextState moves Idle to Entered and leaves Entered unchanged. On Returned it goes back to
 * Idle and starts the task-list command without awaiting it.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game;
using Game.Components;
using Game.Rewards;
using Game.Scripts.Events;
using System;

namespace UserInterface.MainMenuCommands
{
    public partial class HandleActionPointReminder : Commands.AsyncCommand, IDisposable
    {
        #region Enums

        public enum State
        {
            /// <summary>
            /// The starting value; the first step moves it to Entered.
            /// </summary>
            Idle,
            Entered,
            /// <summary>
            /// The next step from here resets to Idle and shows the task list.
            /// </summary>
            Returned
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Comes from the constructor and runs each time the state steps from Returned.
        /// </summary>
        readonly ShowTaskListCommand showTaskListCommand;
        readonly EventManager eventManager;

        State state;
        bool disposed;

        #endregion

        // ReSharper disable once SuggestBaseTypeForParameter
        public HandleActionPointReminder(ShowTaskListCommand showTaskListCommand) => this.showTaskListCommand =
            showTaskListCommand;

        public void Dispose() => Dispose(true);

        /// <summary>
        /// A null args or a null State skips the transition entirely.
        /// </summary>
        void EnterMainMenu(EnterMainMenuEventArgs args) => args?.State?.Update(GoToNextState);

        void GoToNextState()
        {
            switch(state)
            {
                case State.Idle:
                    state = State.Entered;
                    break;
                case State.Entered:
                    break;
                case State.Returned:
                    state = State.Idle;
                    // The state resets before the command starts, and its task is discarded, so
                    // this returns at once.
                    _ = showTaskListCommand.ExecuteAsync();
                    break;
                default:
                    // Any value outside the three named members, such as a cast integer, throws.
                    throw new ArgumentException($"State {state} is Unknown");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override async Task ExecuteAsync()
        {
        }
    }
}
