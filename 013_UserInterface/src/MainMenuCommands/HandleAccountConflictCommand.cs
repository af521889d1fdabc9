/*
 * Keeps a flag telling whether the current account conflict needs a restart. Execute attaches to
 * the account linker's conflict and resolution events and computes the flag at once. Each event
 * recomputes it, and Dispose detaches the handlers.
 */
using Game;
using Game.Online;
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Ixtarex.Util;

namespace UserInterface.MainMenuCommands
{
    public class HandleAccountConflictCommand : Commands.Command, IDisposable
    {
        /// <summary>
        /// Fetched once when the command is built and may be null. Register reports a null linker,
        /// and Unregister returns early for it.
        /// </summary>
        readonly AccountLinker accountLinker = Global.GameServiceManager.TryGetComponent<AccountLinker>();

        bool canExecute;

        #region Lifetime

        public void Dispose()
        {
            UnregisterAccountConflictedIfNecessary();
        }

        #endregion

        #region Command

        public override void Execute()
        {
            RegisterAccountConflictedIfNecessary();
            // Computing right after attaching covers a conflict that already existed before any
            // event fired.
            UpdateState();
        }

        void AccountConflicted(object sender, AccountConflict e) =>
            UpdateState();

        void AccountConflictResolved(object sender, AccountLinker.EAccountLinkerChoice args) =>
            UpdateState();

        /// <summary>
        /// The null-conditional chain gives null when the linker or its conflict is missing, and
        /// "== true" turns that into false.
        /// </summary>
        void UpdateState() =>
            canExecute = accountLinker?.AccountConflict?.RequiresRestart == true;

        #endregion

        #region Event Handlers

        void RegisterAccountConflictedIfNecessary()
        {
            if (accountLinker == null)
            {
                // A missing linker is reported by passing a new exception to logAndThrow.
                new Exception(
                    "Could not find AccountLinker when trying to register for Account Conflict events").logAndThrow(
                    null);
            }

            // Every Execute attaches another copy of each handler, and one Dispose removes one
            // copy of each.
            accountLinker.AccountConflicted += AccountConflicted;
            accountLinker.AccountConflictResolved += AccountConflictResolved;
        }

        void UnregisterAccountConflictedIfNecessary()
        {
            if (accountLinker == null)
            {
                return;
            }

            accountLinker.AccountConflicted -= AccountConflicted;
            accountLinker.AccountConflictResolved -= AccountConflictResolved;
        }

        #endregion
    }
}
