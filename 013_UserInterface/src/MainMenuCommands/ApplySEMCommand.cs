/*
 * Asks the social-event component to receive its events once a readiness signal arrives. Execute
 * combines the resync-completion stream, the DLC-mounted stream and the asset-download stream
 * through MergeIfEmpty. The asset-download items only pass while a map renderer exists. Each item
 * that arrives in the first second calls ReceiveSocialEvents. Errors are passed to logAndThrow,
 * and Dispose ends the subscription.
 */
using Game;
using Game.Components;
using static Game.DlcManager;
using Game.Scripts.Events;
using Game.SocialEvents;
using System;
using System.Reactive;
using System.Reactive.Linq;
using Ixtarex.Util;

namespace UserInterface.MainMenuCommands
{
    public class ApplySEMCommand : Commands.Command, IDisposable
    {
        /// <summary>
        /// Holds the subscription that Execute creates, so that Dispose can end it.
        /// </summary>
        IDisposable disposables;

        #region Lifetime

        public void Dispose()
        {
            disposables.Dispose();
        }

        #endregion

        public override void Execute()
        {
            disposables = Find.First<SEMComponent>().FromSocialEventResyncCompletion()
                .MergeIfEmpty(() => DlcManager.FromDlcMounted()
                    .MergeIfEmpty(() => EventManager.FromIrisAssetDownload()
                        .Where(_ => IsMapAvailable)))
                .Take(TimeSpan.FromSeconds(1))
                .Subscribe(_ => SEMComponent_ReceiveSocialEvents(), (Exception e) => e.logAndThrow(null));
        }

        void SEMComponent_ReceiveSocialEvents() =>
            Find.First<SEMComponent>().ReceiveSocialEvents();

        /// <summary>
        /// True only while GetMapRendererFromGroup returns a renderer. The filter in Execute checks
        /// it again for each downloaded asset.
        /// </summary>
        bool IsMapAvailable
        {
            get => GenericMenu.GetMapRendererFromGroup() != null;
        }

        #region Event Handlers

        void EventManager_OnIrisAssetDownloaded(string assetName)
        {
            GenericMenu.GetEventManager()
                .RaiseEvent(new Game.Scripts.Events.SEMManagerEventArgs(assetName),
                    Game.Scripts.Events.EventType.SEMManagerEvent);
        }

        void DlcManager_OnDlcMounted(string dlcName)
        {
            // Only this exact DLC name triggers a receive; any other name is ignored.
            if (dlcName == "social_content_air_balloon")
            {
                SEMComponent_ReceiveSocialEvents();
            }
        }

        #endregion
    }
}
