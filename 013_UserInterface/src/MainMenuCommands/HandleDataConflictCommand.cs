/*
 * Resolves a save-data conflict on a background task. It awaits the routing decision and reports
 * the matching data choice. When the parameters ask for a restart, it then sends a metric and
 * prompts a restart; otherwise it deletes user data.
 */
using System.Threading.Tasks;
using Game;
using Game.Components;
using Game.Online;
using UserInterface.Commands;

namespace UserInterface.MainMenuCommands
{
    public class HandleDataConflictCommand: Command<HandleDataConflictCommand.DataConflictParameters>
    {
        EasyOnlineComponent EasyOnline => Find.First<EasyOnlineComponent>();

        /// <summary>
        /// The Task.Run result is not awaited, so Execute returns at once, and an exception inside
        /// the lambda stays in the discarded task.
        /// </summary>
        public override void Execute(DataConflictParameters parameters) => Task.Run(async () =>
        {
            var conflictRouting = await EasyOnline.ResolveConflict();
            AccountLinker.EAccountLinkerChoice choice =
                conflictRouting == EasyOnlineComponent.ConflictRouting.Server
                    ? AccountLinker.EAccountLinkerChoice
                        .USE_SERVER_DATA
                    : AccountLinker.EAccountLinkerChoice.USE_LOCAL_DATA;
            EasyOnline.onConflictChoice(choice);

            if (parameters.RequiresRestart)
            {
                // The metric is sent only on the restart path.
                EasyOnline.SendConflictMetric(conflictRouting);
                await GameRestarter.PromptRestartAsync(Ixtarex.VSSFramework.Constants.UI_ACCOUNT_CONFLICT_ALERT);
            }
            else
            {
                await EasyOnline.DeleteUserData();
            }
        });

        public class DataConflictParameters
        {
            /// <summary>
            /// Only code in the same assembly can set this.
            /// </summary>
            public bool RequiresRestart { get; internal set; }
        }
    }
}
