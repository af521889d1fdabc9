using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
	[Scriptable]
	[FastAccess]
	public partial class GameObject : IDisposable, INativeReference, IGameNode, ITemplatable, IVolatileObject, IEngineFriendObject, IGameObjectCollectionObserver, IComponentCollectionObserver, ITraversable<GameObject>, ILockable, IRoutedEventNode, IFastAccess
	{
		/// <summary>
		/// This is the native handle passed as the first argument to every instance extern in this
		/// class.
		/// </summary>
		[TemplateIgnore(true)]
		private IntPtr self;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameObject_Construct();

		private Action disposingHandler;

		/// <summary>
		/// Objects do not destroy themselves automatically unless this is set.
		/// </summary>
		private bool autoDestroy = false;

		/// <summary>
		/// Once this is set, the native pointer should no longer be used.
		/// </summary>
		private bool disposed = false;

		/// <summary>
		/// The bool is marshalled as a single byte (U1) rather than the default four-byte Win32
		/// BOOL. The native side must read exactly one byte for it.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_BindToExistingSceneNode_private(IntPtr self, IntPtr sceneNode, [MarshalAs(UnmanagedType.U1)] bool keepChildren);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_BindToNewSceneNode_private(IntPtr self, IntPtr world);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_OnParentChanged_private(IntPtr self, IntPtr newParent);

		/// <summary>
		/// The name crosses as a raw pointer, so the caller marshals the string and keeps that
		/// memory valid for the whole call.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_OnNameChanged_private(IntPtr self, IntPtr name);

		private World world;

		private EventHandler statusChangedHandler;

		private StatusFlags statusFlags;
		private FlagsType flags;
		private string name;
		private ObservableComponentList components;
		private ObservableGameObjectList children;
		private SceneNodeUserData sceneNodeUserData;
		private string renderLayers;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameObject_GetSceneNodeUserData_private(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void GameObject_SetSceneNodeUserData(IntPtr self, IntPtr userData);

		/// <summary>
		/// This is static and takes a list pointer with a count. Both goList and worldTransform
		/// must hold at least count entries.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_SetTransforms(IntPtr goList, IntPtr worldTransform, int count);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_SetLocalPosition_private(IntPtr self, IntPtr value);

		/// <summary>
		/// Getters return nothing. They write into the memory at ret, so the caller must pass a
		/// buffer large enough for the value.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_GetLocalPosition_private(IntPtr self, IntPtr ret);

		// Local Rotation
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_SetLocalRotation_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_GetLocalRotation_private(IntPtr self, IntPtr ret);

		// Local Scale
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_SetLocalScale_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_GetLocalScale_private(IntPtr self, IntPtr ret);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_SetEnabled_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

		/// <summary>
		/// The return value is read back as one byte, which matches the U1 marshalling used on the
		/// setters.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameObject_IsEnabled_private(IntPtr self);

		// World Position
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_SetWorldPosition_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_GetWorldPosition_private(IntPtr self, IntPtr ret);

		// World Scale
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_SetWorldScale_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_GetWorldScale_private(IntPtr self, IntPtr ret);

		// World Rotation
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_SetWorldRotation_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_GetWorldRotation_private(IntPtr self, IntPtr ret);

		// function converts vector from object to world space coordinates
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_ObjectToWorld(IntPtr self, IntPtr vector3, IntPtr ret);

		/// <summary>
		/// This is the batched form. It works over count entries starting at vectors and takes no
		/// separate output pointer.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_ObjectToWorld_private(IntPtr self, IntPtr vectors, int count);

		// function rotates vector from object to world space coordinates
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_RotateObjectToWorld_private(IntPtr self, IntPtr vectors, int count);

		// function converts vector from world to object space coordinates
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_WorldToObject(IntPtr self, IntPtr vector3, IntPtr ret);

		// function rotates vector from object to world space coordinates
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_RotateObjectToWorld(IntPtr self, IntPtr vector3, IntPtr ret);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_RotateWorldToObject(IntPtr self, IntPtr vector3, IntPtr ret);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_WorldToObject_private(IntPtr self, IntPtr vectors, int count);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameObject_GetColladaMaterial_private(IntPtr self, IntPtr name);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool GameObject_SetColladaMaterial_private(IntPtr self, IntPtr name, IntPtr material);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameObject_GetNodeNameId(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr GameObject_GetNodeId_private(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_SetNodeId_private(IntPtr self, IntPtr uid);

		/// <summary>
		/// The matrix is written to outMatrix4 and is taken relative to rootObject.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_GetRelativeTransformation_private(IntPtr self, IntPtr outMatrix4, IntPtr rootObject);

		/// <summary>
		/// The list implements both the generic and the non-generic IList and ICollection. Changes
		/// must keep both views consistent.
		/// </summary>
		private class ObservableGameObjectList : ObservableGameObjectCollection,
			IList<GameObject>, ICollection<GameObject>, IEnumerable<GameObject>, IList, ICollection
		{
			private bool raiseChange;
			private Action changingEvent;
			private Action changedEvent;
			private IndexedGameObjectListItemDelegate itemAddedHandler;
			private IndexedGameObjectListItemDelegate itemRemovedHandler;
			private IndexedGameObjectListItemDelegate beforeItemAddedHandler;
			private IndexedGameObjectListItemDelegate beforeItemRemovedHandler;

			private const int _defaultCapacity = 4;

			private GameObject[] list;
			private int _size;

			/// <summary>
			/// This field is static and readonly, so every list shares the same empty array.
			/// </summary>
			private static readonly GameObject[] _emptyArray;

			/// <summary>
			/// This field is static, so one args instance is shared by all lists.
			/// </summary>
			private static IndexedGameObjectListItemArgs _forceInstance;

			private partial struct ObservableGameObjectEnumerator : IEnumerator<GameObject>
			{
				public int index;
				private GameObject.ObservableGameObjectList list;
			}
		}

		private EventHandler lockedChanged;

		private GameObject parent;
		/// <summary>
		/// The start value of -1 lies outside any valid child index, so it cannot be mistaken for a
		/// real slot.
		/// </summary>
		private int childIndex = -1;

		/// <summary>
		/// This is a fixed limit of 128 levels.
		/// </summary>
		private const int MaxDepth = 128;
		/// <summary>
		/// This also starts at -1, outside any valid index.
		/// </summary>
		private int cachedIndex = -1;

		public class GameObjectFlags
		{
			private GameObject gameObject;
		}

		private ValueChangedEventHandler<object> referenceChanged;

		private EventHandler renderLayerChangedHandler;

		private EventHandler changedHandler;
		private RoutedEventNodeHandlers handlers;

		private EventHandler<ComponentListItemArgs> anyChildComponentAddedHandler;

		private EventHandler<ComponentListItemArgs> anyChildComponentRemovedHandler;

		private EventHandler<GameObjectListItemArgs> anyChildGameObjectAddedHandler;

		private EventHandler<GameObjectListItemArgs> anyChildGameObjectRemovedHandler;

		private EventHandler<ComponentListItemArgs> componentAddedHandler;

		private EventHandler<ComponentListItemArgs> componentRemovedHandler;

		/// <summary>
		/// These are progress fractions for the stages named. They are kept in ascending order:
		/// template 0.7, create 0.8, start 0.9.
		/// </summary>
		private const float progressAfterTemplate = 0.7f;
		private const float progressAfterCreate = 0.8f;
		private const float progressAfterStart = 0.9f;

		/// <summary>
		/// This field is static, so one default template is shared by every GameObject.
		/// </summary>
		private static TObject defaultTemplate;

		private TObject template = null;
		private string templateLayer;

		/// <summary>
		/// Membership in this set follows TName.Comparer, not default equality. Two names that the
		/// comparer treats as equal count as one entry.
		/// </summary>
		private HashSet<TName> overrides = new HashSet<TName>(TName.Comparer);

		private ITemplateConverter templateConverter;

		// convert values set by reflection to supported fast types
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public partial class ComponentSceneOrderComparer : IComparer<Component>
		{
			private GameObjectSceneOrderComparer gameObjectComparer;
		}

		public partial class GameObjectSceneOrderComparer : IComparer<GameObject>
		{
			/// <summary>
			/// There is one index array and one count per object being compared. Each count records
			/// how many leading entries of its array are in use.
			/// </summary>
			private int indicesCount1;
			private int[] indices1;
			private int indicesCount2;
			private int[] indices2;
		}

		/// <summary>
		/// Native callers get this result as a single byte because of the U1 marshalling.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool ChildIsAlreadyCreatedFunction(IntPtr sceneNode);

		public delegate void CreateChildFunction(IntPtr bindToSceneNode);

		public delegate void CreateComponentFunction(string typeName, IntPtr bindToSceneNode);

		/// <summary>
		/// Each value is one bit, so flags combine by OR: EditorOnly | Pickable is 1 + 32 = 33. The
		/// type is a byte, so 128 is the only bit still free.
		/// </summary>
		[Flags]
		public enum FlagsType : byte
		{
			EditorOnly = 1,
			CanSave = 2,
			KeepOnLoad = 4,
			Pooled = 8,
			IsSceneRoot = 16,
			Pickable = 32,
			Unordered = 64,
		}

		/// <summary>
		/// World is 0, so default(Space) is World.
		/// </summary>
		public enum Space : int
		{
			World = 0,
			Object = 1,
		}

		/// <summary>
		/// Rooted is 256, which does not fit in a byte, so this enum has to be a short. Values
		/// combine by OR: Enabled | Active | Started is 1 + 4 + 8 = 13.
		/// </summary>
		[Flags]
		public enum StatusFlags : short
		{
			Enabled = 1,
			Locked = 2,
			Active = 4,
			Started = 8,
			PostStarted = 16,
			Created = 32,
			Destroyed = 64,
			SuspendCreate = 128,
			Rooted = 256,
		}
	}
}
