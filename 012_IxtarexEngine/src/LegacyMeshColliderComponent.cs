/*
 * Managed wrapper around a native mesh collider, reached through the handle in self. It binds to a
 * MeshComponent's scene node and binds again whenever that mesh raises SceneNodeBound. The default
 * constructor can't look up the game object's mesh yet, so it queues that lookup until OnCreate.
 * Public Dispose destroys the native object when autoDestroy is set and then marks the wrapper as
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /**
    <summary>Mesh Collider.</summary>

    <remarks>
    This collider works only on mesh components attached to scene nodes.
	It will treat all triangles in the mesh like static objects that will interact with collision other colliders.
    </remarks>
	
    <ingroup>Scene Object - Physx - Colliders</ingroup>
    */
    [Component("Physics/Legacy/Legacy Mesh Collider")]
    public class LegacyMeshColliderComponent : LegacyColliderComponent, IDisposable, INativeReference, IFastAccess
    {
        /// <summary>
        /// The mesh whose SceneNodeBound event is currently subscribed.
        /// </summary>
        MeshComponent mesh;
        bool initIfDisabled = false;
        Action requestedHooks;

        /// <summary>
        /// Native handle. It is zero until InitSelf sets it, and each native call below passes it.
        /// </summary>
        [TemplateIgnore(true)]
        nint self;

        protected event Action Disposing;
        /// <summary>
        /// Set by InitSelf and read by Dispose, to decide whether disposing destroys the native
        /// object.
        /// </summary>
        bool autoDestroy;
        bool disposed = false;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
        #region DLL Imports
        /// <summary>
        /// "__Internal" binds to native code linked into the running process instead of to a
        /// separate library.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern void LegacyMeshColliderComponent_Destruct(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern nint LegacyMeshColliderComponent_Construct();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern void LegacyMeshColliderComponent_BindToSceneNode_private(nint self, nint meshNode, nint gameObject);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool LegacyMeshColliderComponent_CanCreateFrom_private(nint sceneNode);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool LegacyMeshColliderComponent_CollideWithLine_private(nint self, nint line, nint o_collisionPoint, nint o_collisionNormal, nint o_nearestVertex);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool LegacyMeshColliderComponent_GetPickable(nint self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern void LegacyMeshColliderComponent_SetPickable(nint self, [MarshalAs(UnmanagedType.U1)] bool pickable);
        #endregion

        #region Constructor & Destructor
        public LegacyMeshColliderComponent()
            : this(true)
        {
        }

        /// <summary>
        /// With true, binding to the game object's mesh waits until OnCreate, when GameObject is
        /// available.
        /// </summary>
        public LegacyMeshColliderComponent(bool initWithGameObjectMesh)
            : base()
        {
            if (initWithGameObjectMesh)
                IncreaseRequestedHooks(InitWithGameObjectMesh);
        }

        /// <summary>
        /// Queues a call for when the component is created and has its game object.
        /// </summary>
        void IncreaseRequestedHooks(Action hook)
        {
            // Hooks build up in one multicast delegate and run in the order they were added.
            requestedHooks += hook;
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Takes and clears the delegate before invoking it, so each hook runs once even if
            // OnCreate runs again.
            var hooks = requestedHooks;
            requestedHooks = null;
            hooks?.Invoke();
        }

        protected void InitWithGameObjectMesh()
        {
            // If the game object has no MeshComponent, nothing is bound.
            var mesh = GameObject.GetComponent<MeshComponent>();
            if (mesh != null)
                BindToSceneNode(mesh);
        }

        public LegacyMeshColliderComponent(MeshComponent mesh)
            : base()
        {
            // Binds immediately, without waiting for OnCreate; a mesh without a game object passes
            // handle zero.
            BindToSceneNode(mesh);
        }

        void this_Disposing()
        {
            CloseHandle();
        }
        #endregion

        #region Methods
        void BindToSceneNode(MeshComponent mesh)
        {
            // Unsubscribes from the previous mesh so that its events no longer cause a rebind.
            if (this.mesh != null)
                this.mesh.SceneNodeBound -= mesh_SceneNodeBound;

            this.mesh = mesh;

            // A null mesh leaves the collider unsubscribed, and the native side is not called.
            if (this.mesh == null)
                return;

            mesh.SceneNodeBound += mesh_SceneNodeBound;
            // The game object's native handle, or zero if the mesh has none.
            var gameObject = mesh.GameObject != null ? (mesh.GameObject as INativeReference).Self : 0;
            BindToSceneNode_private(mesh.SceneNode, gameObject);
        }

        void mesh_SceneNodeBound(object sender, EventArgs e)
        {
            // Uses the mesh that raised the event rather than the stored field.
            var mesh = sender as MeshComponent;
            var gameObject = mesh.GameObject != null ? (mesh.GameObject as INativeReference).Self : 0;
            BindToSceneNode_private(mesh.SceneNode, gameObject);
        }

        public MeshComponent Mesh
        {
            get
            {
                return mesh;
            }
            protected set
            {
                // Goes through BindToSceneNode, so assigning the same mesh again unsubscribes,
                // subscribes again and rebinds.
                BindToSceneNode(value);
            }
        }

        public bool AllowDisabledMeshCollision
        {
            set
            {
                initIfDisabled = value;
            }
        }

        [TemplateIgnore(true)]
        nint INativeReference.Self
        {
            get
            {
                return self;
            }
        }

        protected void InitSelf(nint _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        void CloseHandle()
        {
            // Clears the handle after destroying the native object, so nothing keeps the old
            // value.
            LegacyMeshColliderComponent_Destruct(self);
            self = nint.Zero;
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Calls through the IDisposable interface land here, not on the public Dispose; they throw
        /// unless the public Dispose has already run.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (!disposed)
                throw new Exception("Can't call this without doing Dispose first!! # " + GetType().Name);
        }

        /**
        <summary> IDisposable implementation </summary>
        */
        public void Dispose() 
        {
            // When InitSelf was given autoDestroy false, the native object is left alive and only
            // the managed side is marked disposed.
            Dispose2(autoDestroy);
            GC.SuppressFinalize(this);
            // Set last, so the interface Dispose above stops throwing only after cleanup.
            disposed = true;
        }

        protected virtual void Dispose2(bool disposing)
        {
            if(disposing)
                CloseHandle();
        }
        #endregion

        #region INativeReference
        protected virtual void ConstructNative()
        {
            // Creates the native object and keeps its handle, with autoDestroy true by default.
            InitSelf(LegacyMeshColliderComponent_Construct());
        }

        protected void BindToSceneNode_private(nint meshNode, nint gameObject)
        {
            LegacyMeshColliderComponent_BindToSceneNode_private(self, meshNode, gameObject);
        }

        #endregion

        /// <summary>
        /// Used for scene touch events
        /// </summary>
        public bool Pickable 
        {
            // Write-only; the value goes straight to the native object through self.
            set { LegacyMeshColliderComponent_SetPickable(self, value); }
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        static extern void LegacyMeshColliderComponent_CreateQuadTree(nint self);

        /// <summary>
        /// Builds the native quad tree over the collider's mesh, for height queries.
        /// </summary>
        public void CreateQuadTree()
        {
            LegacyMeshColliderComponent_CreateQuadTree(self);
        }
    }
}
