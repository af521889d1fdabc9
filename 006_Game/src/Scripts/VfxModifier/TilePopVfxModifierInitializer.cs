/*
 * On start, checks whether any DeadCreature component sits among the children of the tile's game
 * object. Only in that case does it add each configured modifier component to that game object.
 * For each one it requests an IVfxModifier under the component's full name and passes the result
 * to the overload that subscribes it to the tile's OnPop event. Tile and VfxModifiers must be set
 * before OnStart runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Scripts;
using Game.Scripts.TileGenerators;
using Game.Utils;
using Object = System.Object;
using String = System.String;

namespace Game.Scripts.VfxModifier
{
    public class TilePopVfxModifierInitializer : Component, IFastAccess
    {
        public Tile Tile { set; private get; }
        public List<Component> VfxModifiers { set; private get; }
        public override void OnStart()
        {
            TryInitTilePopVfxModifier();
        }
        #region Private Functions
        private void TryInitTilePopVfxModifier()
        {
            bool spawnedFromDeadCreature = Tile.GameObject.GetComponentsInChildren<DeadCreature>().Any();
            if (spawnedFromDeadCreature)
            {
                InitTilePopVfxModifier();
            }
        }
        
        private void InitTilePopVfxModifier()
        {
            Invocation.Foreach(VfxModifiers, AddPopVfxModifierToTile);
        }
        /// <summary>
        /// Two overloads share this name: the Component one runs for each configured modifier, and
        /// the Action one receives the result of the request.
        /// </summary>
        private void AddPopVfxModifierToTile(Component component)
        {
            Component tileComponent = Tile.GameObject.AddComponent(component);
            Invocation.Request<IVfxModifier>(component.FullName, null, AddPopVfxModifierToTile);
        }
        private void AddPopVfxModifierToTile(Action<GameObject> vfxModifier)
        {
            Tile.OnPop += vfxModifier;
        }
        #endregion
    }
}
