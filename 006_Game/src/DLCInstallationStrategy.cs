using Ixtarex.Logs;
using Manhattan;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Tracks download attempts per asset name and passes download and install progress to the DLC
    /// manager.
    /// </summary>
    public class DLCInstallationStrategy : DefaultInstallationStrategy
    {
        public const short kmaxNumberOfRetries = 10;
        /// <summary>
        /// Per asset name: 0 after the first ready-for-download, plus one for each later one. Only
        /// a successful install sets it back to 0.
        /// </summary>
        Dictionary<string, uint> mRetryCountMap = new Dictionary<string, uint>();
        private DlcManager mDLCManager;

        public DLCInstallationStrategy(DlcManager i_dlcManager)
        {
            mDLCManager = i_dlcManager;
        }

        public override void OnReadyForDownload(AssetReadyForDownloadContext i_context)
        {
            Verbose.LogWarning("Strategy => OnReadyForDownload => " + i_context.AssetToDownload.Name);
            // The attempt is counted even for Default groups that are skipped below.
            IncrementRetryCount(i_context.AssetToDownload.Name);
            // Avoid installing Default groups automatically
            if (mDLCManager.CheckIfGroupIsDefault(i_context.AssetToDownload.Name) == false)
            {
                mDLCManager.eventLockStep = EventLockStep.EVENT_STEP_DOWNLOADING;
                base.OnReadyForDownload(i_context);
            }
        }

        public override void OnDownloadStarted(AssetDownloadStartedContext i_context)
        {
            Verbose.LogWarning("Strategy => OnDownloadStarted => " + i_context.InstalledAsset.Name);
            base.OnDownloadStarted(i_context);
        }

        public override void OnReadyForPostProcess(AssetReadyForPostProcessContext i_context)
        {
            Verbose.LogWarning("Strategy => OnReadyForPostProcess => " + i_context.InstalledAsset.Name);
            mDLCManager.eventLockStep = EventLockStep.EVENT_STEP_INSTALLING;
            base.OnReadyForPostProcess(i_context);
        }

        public override void OnDownloadError(AssetDownloadErrorContext i_context)
        {
            Verbose.LogWarning("Strategy => OnDownloadError => " + i_context.AssetDownloading.Name + " =>1 " + i_context.ErrorInfo.ErrorDescription + ",  ErrorCode : " + i_context.ErrorInfo.ErrorCode);

            // For these three error codes the step is set only while the count is at most
            // kmaxNumberOfRetries. With 10, failures on attempts 1 to 11 set it and later ones do
            // not. Every other error code always sets it.
            if (i_context.ErrorInfo.ErrorCode == AssetError.AssetError_DownloadFailed ||
            i_context.ErrorInfo.ErrorCode == AssetError.AssetError_InstallFailed ||
            i_context.ErrorInfo.ErrorCode == AssetError.AssetError_NetworkError)
            {
                // This lookup needs an entry made by OnReadyForDownload; for a name never seen
                // here the indexer throws.
                if (mRetryCountMap[i_context.AssetDownloading.Name] <= kmaxNumberOfRetries)
                {
                    Verbose.LogWarning("Strategy Retrying Download for :" + i_context.AssetDownloading.Name + "Retry Count : " + mRetryCountMap[i_context.AssetDownloading.Name]);
                    mDLCManager.SetDLCStep(GameDLCStep.STATE_DOWNLOAD_ERROR);
                }
            }
            else
            {
                mDLCManager.SetDLCStep(GameDLCStep.STATE_DOWNLOAD_ERROR);
            }
            // Set on every error, whether or not the retry limit was reached.
            mDLCManager.eventLockStep = EventLockStep.EVENT_STEP_FAILED;
            base.OnDownloadError(i_context);
        }

        public override void OnPostProcessError(AssetPostProcessErrorContext i_context)
        {
            Verbose.LogWarning("Strategy => OnPostProcessError => " + i_context.AssetToPostProcess.Name + ",  ErrorCode : " + i_context.ErrorInfo.ErrorCode);
            mDLCManager.SetDLCStep(GameDLCStep.STATE_DOWNLOAD_ERROR);
            base.OnPostProcessError(i_context);
        }

        public override void OnInstalled(AssetInstalledContext i_context)
        {
            Verbose.LogWarning("Strategy => OnInstalled => " + i_context.InstalledAsset.Name);
            ResetRetryCount(i_context.InstalledAsset.Name);
            mDLCManager.HandleOnInstalled(i_context.InstalledAsset.Name);
            base.OnInstalled(i_context);
        }

        void IncrementRetryCount(string assetName)
        {
            if (mRetryCountMap.ContainsKey(assetName))
            {
                mRetryCountMap[assetName]++;
            }
            else
            {
                mRetryCountMap[assetName] = 0;
            }
        }

        /// <summary>
        /// Unknown names are left out rather than added with 0.
        /// </summary>
        void ResetRetryCount(string assetName)
        {
            if (mRetryCountMap.ContainsKey(assetName))
            {
                mRetryCountMap[assetName] = 0;
            }
        }
    }
}
