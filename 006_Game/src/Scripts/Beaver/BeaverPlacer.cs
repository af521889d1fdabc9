/*
 * Places beavers and obstacles on stubs when a level starts. The stubs on the map sign's
 * neighbouring tiles at offsets (-1,0), (0,1) and (1,0) are excluded. Each pass places a beaver
 * and an obstacle template on the first stub numbered above the sign's stub that has no beaver and
 * is not excluded. When none is left, it flips the sign stub's sprites, takes the first such stub
 * at any number, places there and stops.
 */
using JetBrains.Annotations;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Scripts.Events;
using Game.Scripts.TemplateManager;
using Game.Scripts.TapLogic.Swap;
using System.Linq;

namespace Game.Scripts.Beaver
{
    [Component("Scripts/BeaverPlacer", false), UsedImplicitly]
    public class BeaverPlacer : Component, IFastAccess
    {
        [Variable]
        public string TemplateFileName { private get; set; }

        private Scripts.Events.EventManager EventManager => Services.Get<Scripts.Events.EventManager>();

        public override void OnStart()
        {
            // Subscribed in OnStart and removed in OnStop, so placement runs on each level start
            // while the component is active.
            EventManager.OnLevelStarted += OnLevelStarted;
        }

        public override void OnStop()
        {
            EventManager.OnLevelStarted -= OnLevelStarted;
        }

        private void OnLevelStarted()
        {
            var mapSign = UtilityFunctions.FindBeaverMapSign(GameObject, TemplateFileName);
             
            var leftPair = TapLogic.Swap.SwapPairFinder.GetPair(mapSign.Tile, -1, 0, -1, 0);
            var downPair = TapLogic.Swap.SwapPairFinder.GetPair(mapSign.Tile, 0, 1, -1, 0);
            var rightPair = TapLogic.Swap.SwapPairFinder.GetPair(mapSign.Tile, 1, 0, -1, 0);
            
            // Only the first tile of each pair is used, and the stubs found on those tiles are
            // kept free of beavers.
            var leftElement = leftPair.With(SwapPair.ElementType.FirstTile);
            var downElement = downPair.With(SwapPair.ElementType.FirstTile);
            var rightElement = rightPair.With(SwapPair.ElementType.FirstTile);

            var stub2 = rightElement.Attachments.FirstOrDefault(x => x.GetComponent<Stub>() != null);
            var stub3 = downElement.Attachments.FirstOrDefault(x => x.GetComponent<Stub>() != null);
            var stub4 = leftElement.Attachments.FirstOrDefault(x => x.GetComponent<Stub>() != null);

            bool wrappedAround = false;
            while (true)
            {
                // Level.Stubs is searched in list order, so the stub picked is the first one
                // listed, not the lowest numbered.
                var stub = Game.Components.Find.First<Level>().Stubs.Where(x => x.Number > mapSign.GetComponent<Stub>().Number)
                    .FirstOrDefault(y => y.Tile.Attachments.Find(z=>z.GetComponent<Beaver>() != null)  == null && y.Tile != stub2.GetComponent<Stub>().Tile && y.Tile != stub3.GetComponent<Stub>().Tile && y.Tile != stub4.GetComponent<Stub>().Tile);
                // No usable stub is left above the sign, so the search widens to the whole list
                // and this becomes the last pass.
                if (stub == null)
                {
                    mapSign.GetComponent<Stub>().AnimationActivator.SetupFlippedSprites();
                    stub = Game.Components.Find.First<Level>().Stubs.FirstOrDefault(x => x.Tile.Attachments.Find(y=>y.GetComponent<Beaver>() != null) == null && x != stub2.GetComponent<Stub>() && x != stub3.GetComponent<Stub>() && x != stub4.GetComponent<Stub>());
                    wrappedAround = true;
                }
                var beaver = stub.Tile.PlaceTemplate("Game/create_AND2_33_pool/Beaver.json", BoardLayer.Main)?.GetComponent<Beaver>();
                var tileLightUp = beaver.GetComponent<Game.BoardEffects.TileLightUp>();
                // Every placed beaver's TileLightUp shares this placer's TileEffectsActivator.
                tileLightUp.Activator = GameObject.GetComponent<Game.BoardEffects.TileEffectsActivator>();
                beaver.TileLightUp = tileLightUp;
                var obstacle = stub.Tile.PlaceTemplate("Game/BeaverTetris/Obstacles.json", BoardLayer.Main);
                obstacle.ZOrder = stub.Tile.ZOrder + 5;

                // Once a beaver lands on the map sign's own stub, the sign object is removed.
                if (mapSign.GetComponent<Stub>().Number == stub.Number)
                {
                    Destroy(mapSign);
                }
                if (wrappedAround)
                {
                    break;
                }
            }            
        }
    }
       
}
