using System.Linq;
using System.Threading.Tasks;
using Game.Components;

namespace Game.SocialEvents
{
    public static class GameUtils
    {
        /// <summary>
        /// Queues the event's bundle with the SEM and asks for the event's content packs in the
        /// background. The packs arrive through the DLC manager later, so the bundle is not done
        /// when this returns.
        /// </summary>
        public static Task DownloadBundleSyncWithConfirmDialog(IrisBundleDLC bundle)
        {
            Find.First<SEMComponent>().EventQueue.Add(bundle);
            if (bundle.evt is IDownloadableContent content)
                DlcManager.Instance.RequestBackgroundDownload(content.MandatoryDlcs.ToArray());
            return Task.CompletedTask;
        }
    }
}
