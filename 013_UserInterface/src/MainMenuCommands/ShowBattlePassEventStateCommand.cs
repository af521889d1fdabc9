/*
 * Acts as an abstract asynchronous base for commands tied to a battle pass event. Subclasses must
 * supply the event's EventState, its EventStatusState and a CanShowScreen answer. The base exposes
 * a get-only BattlePassDataProvider and implements IDisposable with an isDisposed flag. Private
 * methods add and remove an event-end listener, and OnEventEnded handles that notification.
 */
using System;
using System.Runtime.CompilerServices;
using Game.Scripts;
using Game.SideProgress;
using Game.SideProgress.BattlePass;
using UserInterface.Commands;
using UserInterface.Screens;

namespace UserInterface.MainMenuCommands
{
    public abstract class ShowBattlePassEventStateCommand : AsyncCommand, IDisposable
    {
        /// <summary>
        /// Lets Dispose tell whether it has already run for this instance.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Abstract, so every concrete subclass must implement this getter.
        /// </summary>
        protected abstract EventState EventState { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// A get-only auto-property, so it can be assigned only in a constructor of this class.
        /// </summary>
        protected BattlePassDataProvider BattlePassData { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        protected abstract EventStatus.EventStatusStates EventStatusState { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Left to each subclass, which decides whether its screen may be shown.
        /// </summary>
        protected abstract bool CanShowScreen { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShowBattlePassEventStateCommand()
        {
        }
        
        /// <summary>
        /// Implements IDisposable, so whoever owns the command should call this when the command is
        /// no longer needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddEventEndListener()
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveEventEndListener()
        {
        }
        
        /// <summary>
        /// The (object, EventArgs) signature matches EventHandler, so this method can be attached
        /// to a standard .NET event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEventEnded(object sender, EventArgs e)
        {
        }
    }
}
