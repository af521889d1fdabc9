/*
 * Bitmap display object that joins the IFastAccess scheme by passing every fast value write to the
 * shared fallback setter.
 */
using Ixtarex.Engine;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Logs;
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;


namespace UserInterface
{
    public class BdaeToTexture : Bitmap, IFastAccess
    {
        private void BdaeToTexture_AddedToStage(object sender, EventArgs e)
        {
        }

        private void BdaeToTexture_RemovedFromStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Its parameters match a cache invalidation callback that receives the cache key along
        /// with the replaced and the new BitmapData.
        /// </summary>
        private void BdaeToBitmapDataCache_OnCacheInvalidated(string key, BitmapData oldData, BitmapData newData)
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            this.FastSetFallback(token, level, value);
        }
    }
}
