/*
 * Tracks the objects a tile-generating skill creates, one array slot per tile index. Each slot
 * holds a flyer, the tile it places and the tile it replaces. GenerateTileToPlace switches the
 * spawner's TileGenerator to cached tile data before spawning the tile for the selected tile at
 * that index. Dispose cleans up every filled slot and then switches the generator back.
 */
using System;
using System.Linq;
using Game.Scripts.CharacterSkills;
using Game.Scripts.Spawning;
using Game.Scripts.TileActions.FlyerCreators;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Characters.Animators.Decoration.FlyerPowerupGeneration
{
    public class FlyerGameObjectsManager : IDisposable
    {
        private readonly FlyerGameObjects[] allFlyerGameObjects;

        private readonly TileSpawner tileSpawner;
        private readonly GenerateTileSkill generateTileSkill;

        public FlyerGameObjectsManager(GenerateTileSkill generateTileSkill, int count)
        {
            this.generateTileSkill = generateTileSkill;
            this.tileSpawner = generateTileSkill.ComponentStorage.GetComponent<TileSpawner>();

            // Every slot starts as a default struct with all three objects null, and count fixes
            // the number of slots.
            allFlyerGameObjects = new FlyerGameObjects[count];
        }

        public void Dispose()
        {
            var tileLayer = tileSpawner.TileLayer;

            // Dispose works in three passes over the slots. First the replaced tiles go back to
            // the tile layer. Next each flyer's rigid body is disabled and the flyer is destroyed.
            // Last the placed tiles are removed. Only the cached-data flag is reset after that.
            allFlyerGameObjects.Where(o => o.TileToReplace != null).ForEach(o => tileLayer.ReplaceTileInactive(o.TileToReplace));
            allFlyerGameObjects.Where(o => o.Flyer != null).ForEach(o =>
            {
                SetGameObjectRigidbodyEnabled(o.Flyer, isEnabled: false);
                tileLayer.DestroyTile(o.Flyer);
            });
            allFlyerGameObjects.Where(o=> o.TileToPlace != null).ForEach(o => tileLayer.RemoveTileInactive(o.TileToPlace));

            SetTileGeneratorUseCachedTileData(useCachedTileData: false);
        }

        public void AddFlyer(GameObject flyer)
        {
            // The flyer goes into the first slot without a flyer. When every slot has one,
            // FindIndex returns -1 and the indexer throws IndexOutOfRangeException.
            var emptySlotIndex = Array.FindIndex(allFlyerGameObjects, o => o.Flyer == null);
            // The code writes through the array element, so the change lands in the stored struct.
            // Writing to a local copy of the struct would leave the array unchanged.
            allFlyerGameObjects[emptySlotIndex].Flyer = flyer;
        }

        public void AddTileToReplace(GameObject tileToReplace, int tileIndex)
        {
            // AddFlyer takes the first free slot, but this method writes the slot named by
            // tileIndex. tileIndex must be below the count given to the constructor.
            allFlyerGameObjects[tileIndex].TileToReplace = tileToReplace;
        }

        public void GenerateTileToPlace(int tileIndex)
        {
            // The cached-data flag is set before SpawnSingleTile so the spawn uses it. Dispose is
            // the only place that sets it back to false.
            SetTileGeneratorUseCachedTileData(useCachedTileData: true);

            var tileLayer = tileSpawner.TileLayer;
            // tileIndex is used both as the slot index and as the index into the controller's
            // SelectedTiles.
            var tileToPlace = tileSpawner.SpawnSingleTile(generateTileSkill.OldActionController.SelectedTiles[tileIndex]);
            tileLayer.DestroyInactiveChild(tileToPlace.GetComponentStorage());
            tileLayer.AddTileInactive(tileToPlace);
            allFlyerGameObjects[tileIndex].TileToPlace = tileToPlace;
        }

        public void SetTileToPlaceRigidbodyEnabled(int tileIndex, bool isEnabled = true)
        {
            var tileToPlaceFromFlyerGameObjectsAtIndex = allFlyerGameObjects[tileIndex].TileToPlace;
            SetGameObjectRigidbodyEnabled(tileToPlaceFromFlyerGameObjectsAtIndex, isEnabled);
        }

        public void ChildTileToPlaceToFlyer(int tileIndex, string parentName, Vector3 parentScale)
        {
            // The placed tile loses its MeshRenderer and takes the parent's scale. It is then
            // parented under the object found by parentName and centred at that parent's local
            // origin.
            GameObject.Destroy(allFlyerGameObjects[tileIndex].TileToPlace.GetComponent<MeshRenderer>());
            allFlyerGameObjects[tileIndex].TileToPlace.SetLocalScaleInternal(parentScale);

            GameObject.Find(parentName).AddChild(allFlyerGameObjects[tileIndex].TileToPlace);
            var tileToPlaceTransform = allFlyerGameObjects[tileIndex].TileToPlace.Transform;
            tileToPlaceTransform.LocalPosition = Vector3.zero;
        }

        private void SetGameObjectRigidbodyEnabled(GameObject gameObject, bool isEnabled)
        {
            var gameObjectRigidbody = gameObject.GetComponent<Rigidbody6Dof>();
            // Shared by Dispose and SetTileToPlaceRigidbodyEnabled. The object must carry a
            // Rigidbody6Dof component.
            gameObjectRigidbody.GetRigidbodyComponage().IsEnabled = isEnabled;
        }

        private void SetTileGeneratorUseCachedTileData(bool useCachedTileData)
        {
            var tileGeneratorThatCreatesFlyer = tileSpawner.GetComponent<TileGenerator>();
            tileGeneratorThatCreatesFlyer.UseCachedTileData = useCachedTileData;
        }
    }
}
