/*
 * Managed front for a native planar-shadow object. ConstructNative stores its pointer in
 * CachedPointer, and OnPostUpdate asks native code to update the shadow on each frame while the
 * component is Active. Shadow settings are sent to native code as pointers made by
 * NativeInterop.CPtr, and the color, plane and flag setters first check that the native object
 * exists. The occluder mesh list and the directional light are held on the managed side, and
 * assigning a new one of either rebuilds the native occluder list once both are set. Only
 * LightDirection can be reached through fast access.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [ComponentAttribute("Graphics/Geometry/Planar Shadow", false)]
    // Natively update (transparent)meshes to create planar shadow projections when rendering
	public class PlanarShadowComponent : SceneNodeComponent, IFastAccess
	{
		#region InternalCalls

        /// <summary>
        /// Vector and color arguments are passed as pointers from NativeInterop.CPtr, while the Get
        /// entry points instead fill a ret pointer supplied by the caller.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern IntPtr PlanarShadowComponent_Construct();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void PlanarShadowComponent_SetLightDirection_private(IntPtr self, IntPtr lightDirection);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void PlanarShadowComponent_AddOccluder_private(IntPtr self, IntPtr mesh);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void PlanarShadowComponent_ClearOccluders_private(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void PlanarShadowComponent_Update_private(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void PlanarShadowComponent_GetShadowColor(IntPtr self, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void PlanarShadowComponent_SetShadowColor(IntPtr self, IntPtr color);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void PlanarShadowComponent_GetPlaneNormal(IntPtr self, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void PlanarShadowComponent_SetPlaneNormal(IntPtr self, IntPtr planeNormal);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void PlanarShadowComponent_GetPlaneOffset(IntPtr self, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void PlanarShadowComponent_SetPlaneOffset(IntPtr self, IntPtr planeOffset);
        /// <summary>
        /// Bools cross the boundary as one byte (U1) in both directions.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
        static private extern bool PlanarShadowComponent_GetSnapToGameObject(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void PlanarShadowComponent_SetSnapToGameObject(IntPtr self, [MarshalAs(UnmanagedType.U1)]bool snapToGameObject);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
        static private extern bool PlanarShadowComponent_GetUseSpritifier(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		static private extern void PlanarShadowComponent_SetUseSpritifier(IntPtr self, [MarshalAs(UnmanagedType.U1)]bool useSpritifier);

		#endregion

		#region Internals

		/// <summary>
		/// Used only as a gate for rebuilding occluders: while it is null, UpdateOccluderList does
		/// nothing.
		/// </summary>
		DirectionalLightComponent _directionalLight;
        public DirectionalLightComponent DirectionalLight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
			set
            {
                // This is a reference comparison, so assigning the same light again does not
                // rebuild.
                if (_directionalLight != value)
                {
                    _directionalLight = value;
                    OccluderListDirty = true;
                }
            }
        }
        
        bool occluderListDirty = false;
        /// <summary>
        /// Acts as a trigger, not a stored flag. Setting it true runs UpdateOccluderList and sets
        /// the field back to false before returning, so the next true assignment triggers again.
        /// Setting it false does nothing.
        /// </summary>
        private bool OccluderListDirty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (occluderListDirty != value)
                {
                    occluderListDirty = value;
                    if (occluderListDirty)
                    {
                        UpdateOccluderList();
                        occluderListDirty = false;
                    }
                }
            }
        }

        /// <summary>
        /// The assigned list instance itself is kept, not a copy.
        /// </summary>
        List<MeshComponent> occluders;

        /// <summary>
        /// Writes to the native object on every assignment, without comparing against the previous
        /// value or testing CachedPointer. It is the property exposed as fast-access token 0.
        /// </summary>
        public Vector3 LightDirection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                PlanarShadowComponent_SetLightDirection_private(CachedPointer, NativeInterop.CPtr(value));
            }
        }
        
        /// <summary>
        /// Rebuilds the native occluder list from scratch: it clears it, then adds each mesh's
        /// native Self pointer in list order. An empty list only clears it. Each element is cast to
        /// INativeReference, so a null element throws when Self is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateOccluderList()
        {
            // If either the light or the list is null, the native list is left as it was. Because
            // of this, assignment order does not matter: setting Occluders first does nothing, and
            // setting DirectionalLight afterwards triggers the rebuild.
            if ((_directionalLight != null) && (occluders != null))
            {
                ClearOccluders_private();
                for (int i = 0; i < occluders.Count; i++)
                {
                    AddOccluder_private(((INativeReference)occluders[i]).Self);
                }
            }
        }

        /// <summary>
        /// Compared by reference, so adding meshes to the current list and assigning the same list
        /// again is ignored. A new list instance or a different light is needed to resend the
        /// occluders.
        /// </summary>
        public List<MeshComponent> Occluders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (occluders != value)
                {
                    occluders = value;
                    OccluderListDirty = true;
                }
            }

        }

		#endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        void DoUpdate()
        {
            // Gated on Active, whereas ParticleSystemComponent checks enabled. CheckInNative runs
            // before the native update, as it does there.
            if (Active)
            {
                NativeManager.Instance().CheckInNative(this);
                PlanarShadowComponent_Update_private(CachedPointer);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostUpdate()
        {
            // Every post-update delegates to DoUpdate, so the native shadow refresh follows the
            // frame's update.
            DoUpdate();
        }

        #region GameObject API
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ConstructNative()
        {
            // The property setters below test CachedPointer against IntPtr.Zero, so until this
            // runs they log an error and drop the value.
            this.CachedPointer = PlanarShadowComponent_Construct();
        }
        /// <summary>
        /// These protected wrappers call native code directly, without the Active check,
        /// CheckInNative or the IntPtr.Zero test.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetLightDirection_private(Vector3 lightDirection)
        {
            PlanarShadowComponent_SetLightDirection_private(CachedPointer, NativeInterop.CPtr(lightDirection));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddOccluder_private(IntPtr mesh)
        {
            PlanarShadowComponent_AddOccluder_private(CachedPointer, mesh);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ClearOccluders_private()
        {
            PlanarShadowComponent_ClearOccluders_private(CachedPointer);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Update_private()
        {
            PlanarShadowComponent_Update_private(CachedPointer);
        }
        #endregion        
        
		#region PlanarShadowComponent Properties
        /// <summary>
        /// Reports a setter called while the native object is missing; the value is dropped.
        /// </summary>
        void UnInitializedError()
        {
            Ixtarex.Logs.Log.Error("PlanarShadowComponent", "the native object is not constructed, the value is not set");
        }

        /// <summary>
        /// Each setter here needs the native object to exist; otherwise it calls
        /// UnInitializedError. The value is copied to native memory and the native setter gets its
        /// pointer.
        /// </summary>
        public Color ShadowColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (CachedPointer != IntPtr.Zero)
                    PlanarShadowComponent_SetShadowColor(CachedPointer, NativeInterop.CPtr(value));
                else
                    UnInitializedError();
            }
        }

        public Vector3 PlaneNormal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (CachedPointer != IntPtr.Zero)
                    PlanarShadowComponent_SetPlaneNormal(CachedPointer, NativeInterop.CPtr(value));
                else
                    UnInitializedError();
            }
        }

        public Vector3 PlaneOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (CachedPointer != IntPtr.Zero)
                    PlanarShadowComponent_SetPlaneOffset(CachedPointer, NativeInterop.CPtr(value));
                else
                    UnInitializedError();
            }
        }

        public bool SnapToGameObject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The bool goes to native code as one byte, matching the U1 marshalling declared
                // for this entry point.
                if (CachedPointer != IntPtr.Zero)
                    PlanarShadowComponent_SetSnapToGameObject(CachedPointer, value); 
                else
                    UnInitializedError();
            }
        }

        public bool UseSpritifier
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (CachedPointer != IntPtr.Zero)
                    PlanarShadowComponent_SetUseSpritifier(CachedPointer, value); 
                else
                    UnInitializedError();
            }
        }
		#endregion
		
		#region FastAccess

		/// <summary>
		/// Only LightDirection has a token. ShadowColor, the plane values and the two flags can be
		/// set only through their properties.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int> { {
		new FastTokenKey(typeof(PlanarShadowComponent).GetSafeProperty("LightDirection"), typeof(Ixtarex.Engine.Vector3)), 0 }, };

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				case 0 :
					// The boxed value must be a Vector3; any other type throws
					// InvalidCastException when cast.
					this.LightDirection = (Ixtarex.Engine.Vector3)value;
					break;
				default:
					// Other tokens are left to the base SetFastValue.
					base.SetFastValue(token, level, value);
					break;
			}
		}

		#endregion
	}
}
