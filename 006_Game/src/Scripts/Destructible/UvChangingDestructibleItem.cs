/*
 * Destructible that swaps visual pieces by health. MaximumHealth equals the number of material
 * components. OnStart fills an empty list with every MaterialComponent on the game object, and
 * RefreshItem activates the entry for the current health and moves the object to the matching
 * offset.
 */
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;

namespace Game.Scripts.Destructible
{
    [Ixtarex.Engine.Component("Scripts/Destructible/UV Changing Destructible Item", false)]
    public partial class UvChangingDestructibleItem : DestructibleItem, IFastAccess
    {

        #region Serialized Fields
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<MaterialComponent> materials;
        private List<Vector2> _uvOffsets;
        [AllowNull(false)]
        public List<MaterialComponent> Materials
        {
            set => materials = value;
        }
        
        public List<Vector2> UvOffsets
        {
            set => _uvOffsets = value;
        }
        
        

        #endregion
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #region Properties

        public override int MaximumHealth
        {
            get
            {
                // Because this reads the materials list, filling it in OnStart also sets the
                // maximum health.
                return materials.Count;
            }
        }
        #endregion

        #region Methods
        public override void OnStart()
        {
            // Base
            base.OnStart();

            // Store MaterialsComponent refs
            if(materials.Count == 0)
            {
                // Replaced through the Materials setter, which assigns the materials field
                // directly.
                Materials = new List<MaterialComponent>(GameObject.GetComponents<MaterialComponent>());
            }
        }
        /// <summary>
        /// Health 2 activates the game object of the second material and uses the second offset.
        /// Nothing here deactivates the other entries.
        /// </summary>
        protected override void RefreshItem()
        {
            // Assign MaterialComponent to the dirty item and update its uv offset
            materials[currentHealth - 1].gameObject.SetActive(true);
            // UvOffsets needs at least as many entries as the current health. The chosen Vector2
            // becomes the item's local position.
            GameObject.LocalPosition = new Vector3(_uvOffsets[currentHealth - 1]);
        }
        #endregion
        #region Constructor
        public UvChangingDestructibleItem()
        {
        }
        #endregion
        #region IFastAccess
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<UvChangingDestructibleItem>(UvChangingDestructibleItem.__FastAccessMap, this, token, level, value);
        }
        #endregion
    }
}
