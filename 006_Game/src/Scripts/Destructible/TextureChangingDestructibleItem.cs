/*
 * Destructible whose sprite texture follows its health. MaximumHealth equals the number of state
 * textures, and RefreshItem assigns the texture for the current health to the SpriteComponent
 * cached in OnCreate.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.Destructible
{
    [Ixtarex.Engine.Component("Scripts/Destructible/Texture Changing Destructible Item", false)]
    public class TextureChangingDestructibleItem : DestructibleItem, IFastAccess
    {
        #region Serialized Fields
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<string> stateTextures;
        [FileName("Texture", "*.tga;*.png")]
        public List<string> StateTextures
        {
            set => stateTextures = value;
        }
        
        #endregion
        private SpriteComponent sprite;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #region Properties
        public override int MaximumHealth
        {
            get
            {
                // One texture per health point, so three entries allow health 1 to 3.
                return stateTextures.Count;
            }
        }
        #endregion

        #region Methods
        protected override void OnCreate()
        {
            // Base
            base.OnCreate();
            // Store sprite ref
            sprite = GameObject.GetComponent<SpriteComponent>();
        }
        protected override void RefreshItem()
        {
            // An empty list leaves the sprite unchanged. Health 1 selects the first texture, and
            // health equal to the count selects the last.
            if(stateTextures.Count > 0)
            {
                sprite.TextureName = stateTextures[currentHealth - 1];
            }
        }
        #endregion
        #region Constructor
        public TextureChangingDestructibleItem()
        {
        }
        #endregion
        #region IFastAccess
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<TextureChangingDestructibleItem>(TextureChangingDestructibleItem.__FastAccessMap, this, token, level, value);
        }
        #endregion
    }
}
