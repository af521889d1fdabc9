using System.Collections.Generic;
using Game.Scripts.Events;
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.Shuffling
{
    /// <summary>
    /// Freezes or unfreezes all displayed tiles.
    /// </summary>
    public class BoardFreezer
    {
        private List<RigidBody2D> frozenRigidBody2Ds;
        private List<Catenary2D> frozenCatenaries;

        private EventManager EventManager => EventManager.Instance;
        private World World => GameApplication.Instance.World;

        /// <summary>
        /// Freezes the entire game board, that is, freezes all displayed tiles.
        /// </summary>
        public void FreezeBoard()
        {
            // The listener is added first so tiles added while the board is frozen are frozen and
            // recorded too.
            EventManager.OnTileAdded += OnTileAdded;

            // New lists on each freeze mean an unfreeze restores only what the most recent freeze
            // disabled.
            frozenRigidBody2Ds = new List<RigidBody2D>();
            frozenCatenaries = new List<Catenary2D>();

            // Disabled game objects are searched as well, so their bodies are recorded too.
            World.SearchForGameObjects
            (
                name: "Tile",
                recurse: true,
                onGameObject: gameObject => gameObject.GetComponents<RigidBody2D>().ForEach(Freeze),
                onlyEnabledGameObjects: false
            );

            World.SearchForGameObjects
            (
                name: "Catenary",
                recurse: true,
                onGameObject: gameObject => Freeze(gameObject.GetComponent<Catenary2D>()),
                onlyEnabledGameObjects: false
            );
        }

        /// <summary>
        /// Unfreezes the entire game board, that is, unfreezes all displayed tiles.
        /// </summary>
        public void UnfreezeBoard()
        {
            // The listener is removed before restoring, so no new tile gets frozen during or after
            // the unfreeze.
            EventManager.OnTileAdded -= OnTileAdded;
            // Every recorded component is set to enabled, whatever its state was before freezing.
            frozenRigidBody2Ds.ForEach(Unfreeze);
            frozenCatenaries.ForEach(Unfreeze);
        }

        /// <summary>
        /// Called when a new tile has been added to the game board. Freezes the tile accordingly.
        /// </summary>
        private void OnTileAdded(Tile tile)
        {
            new List<RigidBody2D>(tile.GameObject.GetComponents<RigidBody2D>()).ForEach(Freeze);
        }

        private void Freeze(RigidBody2D rigidBody2D)
        {
            frozenRigidBody2Ds.Add(rigidBody2D);

            rigidBody2D.Enabled = false;
        }

        private void Freeze(Catenary2D catenary2D)
        {
            // Objects named Catenary that lack a Catenary2D component are skipped.
            if (catenary2D == null) return;

            frozenCatenaries.Add(catenary2D);

            catenary2D.Enabled = false;
        }

        private void Unfreeze(RigidBody2D rigidBody2D) => rigidBody2D.Enabled = true;

        private void Unfreeze(Catenary2D catenary2D) => catenary2D.Enabled = true;
    }
}
