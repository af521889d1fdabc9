/*
 * Destructible whose size follows its health. MaximumHealth equals the number of scale levels, and
 * RefreshItem scales the object uniformly by the level for the current health. The circle collider
 * radius, cached in OnCreate, is scaled by the same factor when a collider exists.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.Destructible
{
    [Ixtarex.Engine.Component("Scripts/Destructible/Scaling Destructible Item", false)]
    public class ScalingDestructibleItem : DestructibleItem, IFastAccess
    {
        #region Serialized Fields
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<float> scaleLevels;
        public List<float> ScaleLevels
        {
            set => scaleLevels = value;
        }
        
        
        #endregion
        private float circleColliderOriginalRadius;
        private CircleCollider2D circleCollider;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #region Properties
        /// <summary>
        /// Health runs from 1 to the number of scale levels; an empty list gives 0.
        /// </summary>
        public override int MaximumHealth
        {
            get
            {
                return scaleLevels.Count;
            }
        }
        #endregion

        #region Methods
        protected override void OnCreate()
        {
            // Base
            base.OnCreate();
            // Store Circle Colloder Radius
            circleCollider = GameObject.GetComponent<CircleCollider2D>();
            if(circleCollider != null)
            {
                // The original radius is the base that every later scale multiplies.
                circleColliderOriginalRadius = circleCollider.Radius;
            }
        }
        protected override void RefreshItem()
        {
            if(Game.Scripts.Utilities.Ensure.Instance.IsNotNull(transform,
                "Transform is missing? Check if this component is attached to a valid game object"))
            {
                // Check health does not exceed limit
                if(currentHealth > scaleLevels.Count)
                {
                    // Health above the number of levels leaves the scale and collider as they
                    // were.
                    Log.Warning("Health exceeded max index!");
                    return;
                }


                // Assign scale to the dirty item
                var newScale = scaleLevels[currentHealth - 1]; // Scale level index is one lower that the current health value
                // With levels [0.5, 0.75, 1.0], health 2 selects 0.75 and scales x, y and z alike.
                GameObject.LocalScale = new Vector3(newScale, newScale, newScale);

                if(circleCollider != null)
                {
                    // A collider with original radius 0.4 at scale 0.75 gets radius 0.3; without a
                    // collider this step is skipped.
                    circleCollider.Radius = newScale * circleColliderOriginalRadius;
                }
            }
        }
        #endregion
        #region Constructor
        public ScalingDestructibleItem()
        {
        }
        #endregion
        #region IFastAccess
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<ScalingDestructibleItem>(ScalingDestructibleItem.__FastAccessMap, this, token, level, value);
        }
        #endregion
    }
}
