/*
 * Renders the item named by a game variable into a bitmap through the shared BdaeToBitmapDataCache
 * and keeps it current. Each render releases the previous cache entry, creates a new one under a
 * new key and listens for invalidation of that key. A TextureKey change, or an invalidation of the
 * current key, triggers a new render. Dispose drops both subscriptions and the bitmap.
 */
using System.Numerics;
using System.Runtime.CompilerServices;
using Game.Components;
using Game.DataTables;
using Game.Labels;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Labels
{
    public class LabelTileDisplayer : LabelElementDisplayer
    {
        private readonly LabelTile labelTile;
        private readonly BdaeToBitmapDataCache bdaeToBitmapDataCache;
        private Bitmap bitmap;

        #region Caching
        /// <summary>
        /// Key of the cache entry this displayer owns; null until the first successful render.
        /// </summary>
        private string cacheKey;
        #endregion
        
        public override LabelElement LabelElement
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => labelTile;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LabelTileDisplayer(LabelTile labelTile)
        {
            this.labelTile = labelTile;
            bdaeToBitmapDataCache = Find.First<BdaeToBitmapDataCache>();

            UpdateBitmap();
            
            labelTile.PropertyChanged += LabelTilePropertyChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateBitmap() => DispatchWorkItem.ExecuteImmediately(this, () =>
        {
            ItemData itemData = null;
            // The variable named by TileName holds the item ID; a missing or non-string value
            // leaves itemData null.
            var itemID = GameManager.instance.retrieveVariable(labelTile.TileName) as string;
            if(itemID != null)
                Find.First<ItemDataTable>().TryGetData(itemID, out itemData);

            // With no item found, the current bitmap and key stay as they were and no update is
            // raised.
            if(itemData == null) return;
            UpdateBitmap(itemData);
        });

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateBitmap(ItemData itemData)
        {
            if(cacheKey != null)
            {
                // Unsubscribing before the subscription below keeps a single invalidation handler
                // across repeated renders.
                bdaeToBitmapDataCache.OnCacheInvalidated -= BdaeCacheInvalidated;
                
                bdaeToBitmapDataCache.GetBitmapData(cacheKey).Dispose();
                bdaeToBitmapDataCache.RemoveFromCache(cacheKey);
            }
            
            // CreateCachedBitmapData writes the new key into cacheKey; FlipTile becomes a
            // 180-degree Y rotation.
            var newBitmapData = bdaeToBitmapDataCache.CreateCachedBitmapData(out cacheKey, labelTile.TileHolderName,
                itemData, labelTile.TileWidth, labelTile.TileHeight, true,
                yRotation: labelTile.FlipTile ? 180 : 0
            );
            
            // The previous bitmap shows the data released above, so it is disposed, not drawn into
            // the new data, before it is replaced.
            if(bitmap != null)
                bitmap.Dispose();
            bitmap = new Bitmap(newBitmapData);
            
            bdaeToBitmapDataCache.OnCacheInvalidated += BdaeCacheInvalidated;
            
            // Centers the bitmap on the tile point: X 100 and TileWidth 40 give x = 80.
            bitmap.x = (float) (labelTile.X - labelTile.TileWidth * 0.5);
            bitmap.y = (float) (labelTile.Y - labelTile.TileHeight * 0.5);

            InvokeUpdated();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            labelTile.PropertyChanged -= LabelTilePropertyChanged;
            bdaeToBitmapDataCache.OnCacheInvalidated -= BdaeCacheInvalidated;
            
            bitmap?.Dispose();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BdaeCacheInvalidated(string key, BitmapData oldData, BitmapData newData)
        {
            // Events for other keys, and any event before the first render, are ignored.
            if(cacheKey == null || !string.Equals(key, cacheKey)) return;
            
            bdaeToBitmapDataCache.OnCacheInvalidated -= BdaeCacheInvalidated;
            UpdateBitmap();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LabelTilePropertyChanged(Ixtarex.Engine.Component sender, string propertyName)
        {
            // Only TextureKey triggers a re-render; position changes do not move the existing
            // bitmap.
            if(!string.Equals(propertyName, nameof(LabelTile.TextureKey))) return;
            UpdateBitmap();
        }
    }
}
