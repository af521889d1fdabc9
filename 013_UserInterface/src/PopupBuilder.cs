/*
 * Declares static entry points for showing popups from message text, plus a priority ordering of
 * popup kinds.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace UserInterface
{
    internal class PopupBuilder
    {
        /// <summary>
        /// Values count up from 1 in declaration order, so Reconnect is 1 and RequireDlc is 8; no
        /// member is 0, so a default value matches none of them.
        /// </summary>
        public enum EPopupPriority
        {
            Reconnect = 1,
            Maintenace,
            Update,
            Ban,
            NoInternet,
            MandatoryUpdate,
            Blocked,
            RequireDlc
        }

        /// <summary>
        /// A caller awaiting completion.Task gets its bool only once something sets this source.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowNoInternetRetryPopup(TaskCompletionSource<bool> completion, string message)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowReconnectPopup(string message)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowUpdatePopup(string message)
        {
        }
    }
}
