using System;
using Ixtarex.Engine;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// Sits on a tile and tells when a conditional tap of the tile goes off, cancelling the tile's
    /// normal behaviour.
    /// </summary>
    [Component("Scripts/TapLogic/Normal Canceler", false)]
    public class NormalCanceler : Component
    {
        public event Action<ConditionalTap> TilesCanceled;

        public void OnTilesCanceled(ConditionalTap conditionalTap)
        {
            TilesCanceled?.Invoke(conditionalTap);
        }
    }
}
