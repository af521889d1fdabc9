using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /**
    <summary>Colliders are objects that are added to a collision environment. They will check if they collide with other colliders. </summary>

    <remarks>
		There are several kind of colliders supported by Particle:
		
		** LegacyAxisBoxCollider ** : Axis-aligned Bounding Box intersection test. 
		The collider has no rotation. The collider can use a MeshComponent instead of an explicit axis box.
		
		** LegacyMeshCollider ** : All collisions operations will be done based on the triangles that composes the mesh component
		in the owner scene node. It is used mostly for terrain rendering but can be used for any other render mesh too.
    </remarks>

    <seealso cref="CollisionByLayerManager"/>
    <seealso cref="ICollisionHandler.CollisionArea"/>
    <seealso cref="ICollisionHandler.ProcessCollision"/>
    <seealso cref="CollisionMask"/>
	
    <ingroup>Scene Object - Physx - Colliders</ingroup>
    */
    [KeepInHeadlessMode(true)]
    [Component("Physics/Legacy/Legacy Axis Box Collider")]
    public class LegacyAxisBoxColliderComponent : LegacyColliderComponent, ITrianglesProvider, IFastAccess
    {
        /// <summary>
        /// A box has six faces of two triangles each.
        /// </summary>
        public int GetTrianglesCount()
        {
            return 12;
        }

        /// <summary>
        /// Bounds come from either an explicit box or a mesh component. Both setters only store the
        /// value.
        /// </summary>
        AxisBox3 axisBox;
        MeshComponent meshComponent;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #region Component

        public LegacyAxisBoxColliderComponent()
            : base()
        {

        }

        /// <summary>
        /// Adds nothing beyond the base creation step.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
        }

        void InitializeBoxToMeshes()
        {
            
        }

        [Verb("Set as Empty")]
        public void Empty()
        {
        }
        #endregion

        /// <summary>
        /// Stores the box only. No rebuild or notification follows.
        /// </summary>
        public AxisBox3 AxisBox
        {
            set
            {
                axisBox = value;
            }
        }

        /// <summary>
        /// Stores the reference only. No event subscription or native call follows.
        /// </summary>
        public MeshComponent MeshComponent
        {
            set
            {
                meshComponent = value;
            }
        }

        /// <summary>
        /// Token 0 is the collider's layer, as in the base class; other tokens are ignored.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (token == 0)
                CollisionLayer = (CollisionLayer)value;
        }
    }
}
