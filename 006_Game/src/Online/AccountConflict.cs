using System.Threading.Tasks;

namespace Game.Online
{
    /// <summary>
    /// A pending choice between accounts. Resolution completes exactly once, with a choice or a
    /// cancellation.
    /// </summary>
    public class AccountConflict
    {
        /// <summary>
        /// Continuations on Resolution may run synchronously inside Resolve or Cancel.
        /// </summary>
        private readonly TaskCompletionSource<AccountLinker.EAccountLinkerChoice> completionSource = new TaskCompletionSource<AccountLinker.EAccountLinkerChoice>();

        public AccountLinker.SnsInfo Info { get; }

        public Task<AccountLinker.EAccountLinkerChoice> Resolution => completionSource.Task;

        public AccountConflict(AccountLinker.SnsInfo info)
        {
            Info = info;
        }

        /// <summary>
        /// True once the conflict is resolved by taking the other account's data, which the game
        /// only loads when it starts again.
        /// </summary>
        public bool RequiresRestart =>
            Resolution.IsCompletedSuccessfully &&
            (Resolution.Result == AccountLinker.EAccountLinkerChoice.SwitchRemote || Resolution.Result == AccountLinker.EAccountLinkerChoice.MergeRemote);

        public void Resolve(AccountLinker.EAccountLinkerChoice choice)
        {
            // Throws InvalidOperationException if Resolve or Cancel was already called.
            completionSource.SetResult(choice);
        }

        public void Cancel()
        {
            // Code awaiting Resolution then gets a TaskCanceledException.
            completionSource.SetCanceled();
        }
    }
}
