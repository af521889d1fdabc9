namespace Game.Scripts.BoardElements
{
    using System.ComponentModel;
    using Components;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using Manhattan;
    using Scripts.ComponentAdapters;
    using Component = Ixtarex.Engine.Component;

    /// <summary>
    /// Base class for elements that can be placed on the board depending on the amount of provided components
    /// </summary>
    public class BoardElement : Component
    {
        #region ProtectedAndPrivateProperties

        [Inspector]
        private GameObject meshObj;
        protected Tag tag;

        #endregion

        /// <summary>
        /// Assigns the object and its Tag component and looks up an AssertableComponentAdapter to register callbacks for when the tile is removed.
        /// </summary>
        public GameObject MeshObj
        {
            set
            {
                // A null value throws on the Tag lookup below.
                this.meshObj = value;
                
                // The Tag property reads this field, so it throws until MeshObj has been set.
                this.tag = this.meshObj.GetComponent<Tag>(true);
                var assertableComponentAdapter = GameObject.GetComponent<AssertableComponentAdapter>(false);
                if (assertableComponentAdapter == null)
                {
                    // Without an adapter, only the tag is set and no removal callback is
                    // registered.
                    return;
                }
                
                // Assignment replaces any earlier callback. OnRemoved runs before Destroy.
                assertableComponentAdapter.OnRemovedCallback = () =>
                {
                    this.OnRemoved();
                    
                    Destroy();
                };
            }
        }

        /// <summary>
        /// The tag of this tile
        /// </summary>
        public string Tag => this.tag.TagName;

        /// <summary>
        /// Runs when the element's object is removed from the board, before the element is destroyed.
        /// </summary>
        protected virtual void OnRemoved()
        {
        }
    }
}
