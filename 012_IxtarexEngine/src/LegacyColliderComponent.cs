/*
 * Abstract base for colliders. It stores the collider's layer, set directly, by token through
 * SetFastValue, or from a layer name such as "Player_3". The names offered for choice come from
 * the world's physics component.
 */
using Ixtarex.Aspects;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixtarex.Engine
{
    /**
    <summary>Abstract class for colliders</summary>

    <ingroup>Scene Object - Physx - Colliders</ingroup>
    */
    public abstract partial class LegacyColliderComponent : Component, ICollisionHandler, ICollider, IFastAccess
    {
        CollisionLayer collisionLayer;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        protected LegacyColliderComponent() : base() { }

        /// <summary>
        /// The physics component of the collider's world, which names the collision layers.
        /// </summary>
        private BasePhysics bpComp { get { return World?.Physics; } }

        /// <summary>
        /// The same field can be set by CollisionLayerName and SetFastValue, so the last write
        /// wins.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [TemplateIgnore(true)]
        public CollisionLayer CollisionLayer
        {
            set
            {
                collisionLayer = value;
            }
        }

        /// <summary>
        /// The attribute refers to CollisionLayerName_Values by name, so renaming that property
        /// means changing this string.
        /// </summary>
        [Util.Choice("CollisionLayerName_Values")]
        public string CollisionLayerName
        {
            set
            {
                // Captures the digits after the last underscore at the end of the name.
                var regex = new Regex("_([0-9]+)$");

                var match = regex.Match(value);

                // A name without that suffix, such as "Ground", leaves the layer unchanged.
                if(!match.Success)
                    return;

                // The last group is the captured digits: "Player_3" gives "3".
                var strValue = match.Groups[match.Groups.Count-1].Value;
                // Values over 255, as in "X_300", make byte.Parse throw an OverflowException.
                byte intValue = byte.Parse(strValue);

                collisionLayer = (CollisionLayer)intValue;
            }
        }

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public Dictionary<string, string> CollisionLayerName_Values
        {
            get {
                // Needs World and its Physics to be set, and is null until that component's
                // CollectLayerNames has run.
                return bpComp.layer_names_dict;
            }
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                // Writes the field directly, like the CollisionLayer setter.
                case 0:
                    collisionLayer = (CollisionLayer)value;
                    break;
            }
        }
    }
}
