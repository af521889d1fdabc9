/*
 * Hooks into the installation pipeline for downloadable content, logging each stage as a warning
 * and passing it on to the default handling. It counts download attempts per asset name and moves
 * the DLC manager's lock step from downloading to installing to failed. It sets the manager's
 * error step on failures. A finished install clears the asset's count and tells the manager.
 */
using Ixtarex.Logs;
using Manhattan;
using System.Collections.Generic;

namespace Game
{
    public class DLCInstallationStrategy : DefaultInstallationStrategy
    {
        public const short kmaxNumberOfRetries = 10;
        /// <summary>
        /// Attempts per asset name: the first ready-for-download stores 0 and each later one adds
        /// 1, until OnInstalled sets it back to 0.
        /// </summary>
        Dictionary<string, uint> mRetryCountMap = new Dictionary<string, uint>();
        private DlcManager mDLCManager;

        public DLCInstallationStrategy(DlcManager i_dlcManager)
        {
            mDLCManager = i_dlcManager;
        }

        public override void OnReadyForDownload(AssetReadyForDownloadContext i_context)
        {
            Log.Warning("Strategy => OnReadyForDownload => " + i_context.Asset.Name);
            IncrementRetryCount(i_context.Asset.Name);
            // Avoid installing Default groups automatically
            if (mDLCManager.CheckIfGroupIsDefault(i_context.Asset.Name) == false)
            {
                // Only non-default groups enter the downloading step and reach the base handler;
                // default groups are still counted above.
                mDLCManager.eventLockStep = EventLockStep.EVENT_STEP_DOWNLOADING;
                base.OnReadyForDownload(i_context);
            }
        }

        public override void OnDownloadStarted(AssetDownloadStartedContext i_context)
        {
            Log.Warning("Strategy => OnDownloadStarted => " + i_context.Asset.Name);
            base.OnDownloadStarted(i_context);
        }

        public override void OnReadyForPostProcess(AssetReadyForPostProcessContext i_context)
        {
            Log.Warning("Strategy => OnReadyForPostProcess => " + i_context.Asset.Name);
            mDLCManager.eventLockStep = EventLockStep.EVENT_STEP_INSTALLING;
            base.OnReadyForPostProcess(i_context);
        }

        public override void OnDownloadError(AssetDownloadErrorContext i_context)
        {
            Log.Warning("Strategy => OnDownloadError => " + i_context.Asset.Name + " =>1 " + i_context.Result.Description + ",  ErrorCode : " + i_context.Result.Code);

            if (i_context.Result.Code == ResultCode.ErrorDownloadingAsset ||
            i_context.Result.Code == ResultCode.ErrorInstallingAsset ||
            i_context.Result.Code == ResultCode.ErrorNoConnection)
            {
                // With the count starting at 0, this holds for the first eleven ready-for-download
                // events since the last install (counts 0 to 10). From the twelfth on, these three
                // codes no longer set the error step, though the lock step still becomes failed.
                if (mRetryCountMap[i_context.Asset.Name] <= kmaxNumberOfRetries)
                {
                    Log.Warning("Strategy Retrying Download for :" + i_context.Asset.Name + "Retry Count : " + mRetryCountMap[i_context.Asset.Name]);
                    mDLCManager.SetDLCStep(GameDLCStep.STATE_DOWNLOAD_ERROR);
                }
            }
            else
            {
                // Any other error code sets the error step whatever the count.
                mDLCManager.SetDLCStep(GameDLCStep.STATE_DOWNLOAD_ERROR);
            }
            // Set for every download error, retryable or not, before the base handler runs.
            mDLCManager.eventLockStep = EventLockStep.EVENT_STEP_FAILED;
            base.OnDownloadError(i_context);
        }

        public override void OnPostProcessError(AssetPostProcessErrorContext i_context)
        {
            Log.Warning("Strategy => OnPostProcessError => " + i_context.Asset.Name + ",  ErrorCode : " + i_context.Result.Code);
            mDLCManager.SetDLCStep(GameDLCStep.STATE_DOWNLOAD_ERROR);
            base.OnPostProcessError(i_context);
        }

        public override void OnInstalled(AssetInstalledContext i_context)
        {
            Log.Warning("Strategy => OnInstalled => " + i_context.Asset.Name);
            ResetRetryCount(i_context.Asset.Name);
            mDLCManager.HandleOnInstalled(i_context.Asset.Name);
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
                // A name seen for the first time starts at 0, so the count equals the
                // ready-for-download events after the first.
                mRetryCountMap[assetName] = 0;
            }
        }

        void ResetRetryCount(string assetName)
        {
            // Names never counted are left out of the map rather than added.
            if (mRetryCountMap.ContainsKey(assetName))
            {
                mRetryCountMap[assetName] = 0;
            }
        }
    }
}
