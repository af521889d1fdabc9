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

			static ObservableGameObjectList()
			{
				_emptyArray = new GameObject[0];
			}

			public ObservableGameObjectList(GameObject owner) : base(owner)
			{
				this.list = _emptyArray;
				this.raiseChange = true;
			}

			public event Action Changing { add { this.changingEvent += value; } remove { this.changingEvent -= value; } }
			public event Action Changed { add { this.changedEvent += value; } remove { this.changedEvent -= value; } }
			public event IndexedGameObjectListItemDelegate ItemAdded { add { this.itemAddedHandler += value; } remove { this.itemAddedHandler -= value; } }
			public event IndexedGameObjectListItemDelegate ItemRemoved { add { this.itemRemovedHandler += value; } remove { this.itemRemovedHandler -= value; } }
			public event IndexedGameObjectListItemDelegate BeforeItemAdded { add { this.beforeItemAddedHandler += value; } remove { this.beforeItemAddedHandler -= value; } }
			public event IndexedGameObjectListItemDelegate BeforeItemRemoved { add { this.beforeItemRemovedHandler += value; } remove { this.beforeItemRemovedHandler -= value; } }

			public int Count { get { return this._size; } }

			public GameObject this[int index]
			{
				get
				{
					if ((uint)index >= (uint)this._size)
						throw new ArgumentOutOfRangeException("index");
					return this.list[index];
				}
				set
				{
					this.RemoveAt(index);
					this.Insert(index, value);
				}
			}

			public void Add(GameObject item)
			{
				this.Insert(this._size, item);
			}

			public void Insert(int index, GameObject item)
			{
				if (item == null)
					throw new ArgumentNullException("item");
				if ((uint)index > (uint)this._size)
					throw new ArgumentOutOfRangeException("index");
				var args = new IndexedGameObjectListItemArgs(item, index);
				this.OnChanging();
				this.beforeItemAddedHandler?.Invoke(args);
				if (this._size == this.list.Length)
				{
					var grown = new GameObject[this.list.Length == 0 ? _defaultCapacity : this.list.Length * 2];
					Array.Copy(this.list, grown, this._size);
					this.list = grown;
				}
				if (index < this._size)
					Array.Copy(this.list, index, this.list, index + 1, this._size - index);
				this.list[index] = item;
				this._size++;
				this.itemAddedHandler?.Invoke(args);
				this.OnChanged();
			}

			public bool Remove(GameObject item)
			{
				int index = this.IndexOf(item);
				if (index < 0)
					return false;
				this.RemoveAt(index);
				return true;
			}

			public void RemoveAt(int index)
			{
				if ((uint)index >= (uint)this._size)
					throw new ArgumentOutOfRangeException("index");
				var args = new IndexedGameObjectListItemArgs(this.list[index], index);
				this.OnChanging();
				this.beforeItemRemovedHandler?.Invoke(args);
				this._size--;
				if (index < this._size)
					Array.Copy(this.list, index + 1, this.list, index, this._size - index);
				this.list[this._size] = null;
				this.itemRemovedHandler?.Invoke(args);
				this.OnChanged();
			}

			/// <summary>
			/// Removes the children one by one from the last, each with its events; Changing and
			/// Changed are raised once around the whole.
			/// </summary>
			public void Clear()
			{
				this.OnChanging();
				this.raiseChange = false;
				try
				{
					while (this._size > 0)
						this.RemoveAt(this._size - 1);
				}
				finally
				{
					this.raiseChange = true;
				}
				this.OnChanged();
			}

			public int IndexOf(GameObject item)
			{
				return Array.IndexOf(this.list, item, 0, this._size);
			}

			public bool Contains(GameObject item)
			{
				return this.IndexOf(item) >= 0;
			}

			public void CopyTo(GameObject[] array, int arrayIndex)
			{
				Array.Copy(this.list, 0, array, arrayIndex, this._size);
			}

			private void OnChanging()
			{
				if (this.raiseChange)
					this.changingEvent?.Invoke();
			}

			private void OnChanged()
			{
				if (this.raiseChange)
					this.changedEvent?.Invoke();
			}

			public IEnumerator<GameObject> GetEnumerator()
			{
				return new ObservableGameObjectEnumerator(this);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}

			bool ICollection<GameObject>.IsReadOnly { get { return false; } }
			bool IList.IsReadOnly { get { return false; } }
			bool IList.IsFixedSize { get { return false; } }
			bool ICollection.IsSynchronized { get { return false; } }
			object ICollection.SyncRoot { get { return this; } }
			object IList.this[int index] { get { return this[index]; } set { this[index] = (GameObject)value; } }
			int IList.Add(object value) { this.Add((GameObject)value); return this._size - 1; }
			bool IList.Contains(object value) { return this.Contains(value as GameObject); }
			int IList.IndexOf(object value) { return this.IndexOf(value as GameObject); }
			void IList.Insert(int index, object value) { this.Insert(index, (GameObject)value); }
			void IList.Remove(object value) { this.Remove(value as GameObject); }
			void ICollection.CopyTo(Array array, int index) { Array.Copy(this.list, 0, array, index, this._size); }

			private partial struct ObservableGameObjectEnumerator : IEnumerator<GameObject>
			{
				public int index;
				private GameObject.ObservableGameObjectList list;

				internal ObservableGameObjectEnumerator(GameObject.ObservableGameObjectList list)
				{
					this.list = list;
					this.index = -1;
				}

				public GameObject Current { get { return this.list.list[this.index]; } }

				object IEnumerator.Current { get { return this.Current; } }

				public bool MoveNext()
				{
					return ++this.index < this.list._size;
				}

				public void Reset()
				{
					this.index = -1;
				}

				public void Dispose()
				{
				}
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

		private int layer;

		/// <summary>
		/// Membership in this set follows TName.Comparer, not default equality. Two names that the
		/// comparer treats as equal count as one entry.
		/// </summary>
		private HashSet<TName> overrides = new HashSet<TName>(TName.Comparer);

		private ITemplateConverter templateConverter;

		// convert values set by reflection to supported fast types
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		#region Construction

		/// <summary>
		/// A game object of no world, until it is added under one that has a world.
		/// </summary>
		public GameObject() : this((World)null, null)
		{
		}

		public GameObject(string name) : this((World)null, name)
		{
		}

		/// <summary>
		/// Creates the native object and binds it to a new scene node of the world.
		/// </summary>
		public GameObject(World world, string name)
		{
			this.self = GameObject_Construct();
			this.autoDestroy = true;
			this.statusFlags = StatusFlags.Enabled | StatusFlags.Created;
			this.components = new ObservableComponentList(this);
			this.components.BeforeItemAdded += this.components_BeforeItemAdded;
			this.components.ItemAdded += this.components_ItemAdded;
			this.components.ItemRemoved += this.components_ItemRemoved;
			this.children = new ObservableGameObjectList(this);
			this.children.BeforeItemAdded += this.children_BeforeItemAdded;
			this.children.ItemAdded += this.children_ItemAdded;
			this.children.ItemRemoved += this.children_ItemRemoved;
			this.world = world;
			if (world != null)
				GameObject_BindToNewSceneNode_private(this.self, ((INativeReference)world).Self);
			this.Name = name ?? typeof(GameObject).Name;
		}

		/// <summary>
		/// A new game object under the root of the stage's world, with a component of each type
		/// the factory names, in its order.
		/// </summary>
		public static GameObject Create(IEnumerable<Type> factory, Ixtarex.Engine.UI.Flash.Display.Stage stage)
		{
			World world = stage?.World;
			var gameObject = new GameObject(world, null);
			foreach (Type type in factory)
				gameObject.AddComponent(type);
			world?.Root.AddChild(gameObject);
			return gameObject;
		}

		/// <summary>
		/// A new object made from the template at templatePath in this object's world; the caller
		/// places it under a parent.
		/// </summary>
		public GameObject Instantiate(string templatePath)
		{
			return this.World.CreateAsync(templatePath).Result;
		}

		#endregion

		/// <summary>
		/// The template the object was made from, if any.
		/// </summary>
		public TObject Template { get { return this.template; } set { this.template = value; } }

		/// <summary>
		/// The type name that a scene's template carries; a scene is loaded as a level, never
		/// preloaded as a prefab.
		/// </summary>
		public const string SceneType = "Scene";

		/// <summary>
		/// Raised for an object made from a scene's template: the object, the prefab it was made
		/// from, and the template.
		/// </summary>
		public static event Action<GameObject, GameObject, TObject> LoadedScene;

		internal static void OnLoadedScene(GameObject gameObject, GameObject prefab, TObject template)
		{
			LoadedScene?.Invoke(gameObject, prefab, template);
			foreach (var component in gameObject.GetComponents())
				Component.OnLoadedScene(component, component.Template);
		}

		TObject ITemplatable.DefaultTemplate { get { return defaultTemplate; } }

		TObject ITemplatable.Template { set { this.template = value; } }

		ITemplateConverter ITemplatable.TemplateConverter { set { this.templateConverter = value; } }

		string ITemplatable.TemplateLayer { get { return this.templateLayer; } set { this.templateLayer = value; } }

		/// <summary>
		/// An overridden member keeps its own value when the template is applied again.
		/// </summary>
		public void SetTemplateOverride(TName name, bool value)
		{
			if (value)
				this.overrides.Add(name);
			else
				this.overrides.Remove(name);
		}

		#region Native

		IntPtr INativeReference.Self { get { return this.self; } }

		public IntPtr Self { get { return this.self; } }

		public event Action Disposing { add { this.disposingHandler += value; } remove { this.disposingHandler -= value; } }

		/// <summary>
		/// Destroys the object; the native object is freed once, by the first call.
		/// </summary>
		public void Dispose()
		{
			this.Destroy();
		}

		private void DisposeNative()
		{
			if (this.disposed)
				return;
			this.disposed = true;
			this.disposingHandler?.Invoke();
			if (this.autoDestroy && this.self != IntPtr.Zero)
				GameObject_Destruct(this.self);
			this.self = IntPtr.Zero;
		}

		#endregion

		#region Name and path

		/// <summary>
		/// The name; the native scene node takes it too.
		/// </summary>
		public string Name
		{
			get { return this.name; }
			set
			{
				if (this.name == value)
					return;
				this.name = value;
				if (this.self != IntPtr.Zero)
				{
					var native = Marshal.StringToHGlobalAnsi(value);
					try
					{
						GameObject_OnNameChanged_private(this.self, native);
					}
					finally
					{
						Marshal.FreeHGlobal(native);
					}
				}
				this.OnChanged();
			}
		}

		/// <summary>
		/// The path from the top of the tree, like a file system path: "/" for the top object,
		/// "/Level/Board" for its child Level's child Board.
		/// </summary>
		public string Path
		{
			get
			{
				if (this.parent == null)
					return "/";
				var parentPath = this.parent.Path;
				return (parentPath == "/" ? parentPath : parentPath + "/") + this.name;
			}
		}

		/// <summary>
		/// The object at a path: "a/b" from this object's children, "/a/b" from the top of its tree;
		/// "." is this object and ".." its parent. With recursive, the first name is looked for
		/// among all descendants, depth first. Null when nothing is there.
		/// </summary>
		public GameObject Find(string path, bool recursive = false)
		{
			if (path == null)
				return null;
			var current = this;
			if (path.StartsWith("/", StringComparison.Ordinal))
			{
				current = this.Root;
				recursive = false;
			}
			foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (part == ".")
					continue;
				if (part == "..")
					current = current.parent;
				else if (recursive)
					current = current.Descendants.FirstOrDefault(go => go.name == part);
				else
					current = current.GetChild(part);
				recursive = false;
				if (current == null)
					return null;
			}
			return current;
		}

		/// <summary>
		/// The object at a path in the application's world: "/" is its root.
		/// </summary>
		public static GameObject Find(string path)
		{
			var world = GameApplication.Instance?.World;
			return world?.Root?.Find(path);
		}

		/// <summary>
		/// The first component of the type in the application's world, or null.
		/// </summary>
		public static T Find<T>() where T : class => GameApplication.Instance?.World?.Root?.GetComponentInChildren<T>();

		/// <summary>
		/// The first child of that name, or null.
		/// </summary>
		public GameObject GetChild(string name)
		{
			for (int i = 0; i < this.children.Count; i++)
			{
				if (this.children[i].name == name)
					return this.children[i];
			}
			return null;
		}

		#endregion

		#region Tree

		public World World { get { return this.world; } }

		public GameObject Parent
		{
			get { return this.parent; }
			set
			{
				if (value == this.parent)
					return;
				if (value == null)
					this.parent.RemoveChild(this);
				else
					value.AddChild(this);
			}
		}

		GameObject IGameNode.ParentNode { get { return this.parent; } }

		IRoutedEventNode IRoutedEventNode.Parent { get { return this.parent != null ? (IRoutedEventNode)this.parent : this.world; } }

		/// <summary>
		/// The top object of this object's tree (the object itself when it has no parent).
		/// </summary>
		public GameObject Root
		{
			get
			{
				var current = this;
				while (current.parent != null)
					current = current.parent;
				return current;
			}
		}

		public bool IsRoot { get { return this.parent == null; } }

		/// <summary>
		/// The object's animation component, or null.
		/// </summary>
		public AnimationComponent Animation { get { return this.GetComponent<AnimationComponent>(); } }

		/// <summary>
		/// The scene the object is in: the nearest of itself and its parents that roots a scene,
		/// else the top of its tree.
		/// </summary>
		public GameObject Scene
		{
			get
			{
				for (var current = this; current != null; current = current.parent)
					if ((current.flags & FlagsType.IsSceneRoot) != 0)
						return current;
				return this.Root;
			}
		}

		public IList<GameObject> Children { get { return this.children; } }

		/// <summary>
		/// The object's tags (a tag component tags its object "byType" and its type's full name).
		/// </summary>
		public ICollection<string> Tags { get { return this.tags ?? (this.tags = new System.Collections.Generic.HashSet<string>()); } }

		private ICollection<string> tags;

		/// <summary>
		/// Walks the object and then everything below it, depth first, each before its children.
		/// </summary>
		public IEnumerator<GameObject> DepthFirstIterator()
		{
			yield return this;
			foreach (var descendant in this.Descendants)
				yield return descendant;
		}

		IEnumerable<GameObject> ITraversable<GameObject>.Children { get { return this.children; } }

		/// <summary>
		/// The parent, its parent, and so on up to the top.
		/// </summary>
		public IEnumerable<GameObject> Parents
		{
			get
			{
				for (var current = this.parent; current != null; current = current.parent)
					yield return current;
			}
		}

		/// <summary>
		/// All objects below this one, depth first, each before its children.
		/// </summary>
		public IEnumerable<GameObject> Descendants
		{
			get
			{
				for (int i = 0; i < this.children.Count; i++)
				{
					var child = this.children[i];
					yield return child;
					foreach (var descendant in child.Descendants)
						yield return descendant;
				}
			}
		}

		/// <summary>
		/// Adds the object as the last child. An object under another parent is moved here; an
		/// object cannot go under itself or its own descendants.
		/// </summary>
		public void AddChild(GameObject child)
		{
			this.InsertChild(this.children.Count, child);
		}

		public void InsertChild(int index, GameObject child)
		{
			if (child == null)
				throw new ArgumentNullException("child");
			if (child == this || this.Parents.Contains(child))
				throw new InvalidOperationException("A game object cannot be its own descendant: " + child.Path);
			if (child.parent == this)
			{
				this.children.Remove(child);
				index = System.Math.Min(index, this.children.Count);
			}
			else if (child.parent != null)
				child.parent.children.Remove(child);
			this.children.Insert(index, child);
		}

		/// <summary>
		/// The layer (0 to 31) that the layer masks of systems and levels test.
		/// </summary>
		public int Layer { get { return this.layer; } set { this.layer = value; } }

		/// <summary>
		/// Takes a child out; false when it isn't a child of this object.
		/// </summary>
		public bool RemoveChild(GameObject child)
		{
			return this.children.Remove(child);
		}

		/// <summary>
		/// Destroys every child.
		/// </summary>
		public void RemoveAllChildren()
		{
			while (this.children.Count > 0)
				this.children[this.children.Count - 1].Destroy();
		}

		private void children_BeforeItemAdded(IndexedGameObjectListItemArgs e)
		{
			if (e.Item.parent != null && e.Item.parent != this)
				throw new InvalidOperationException(e.Item.Path + " already has a parent");
		}

		private void children_ItemAdded(IndexedGameObjectListItemArgs e)
		{
			var child = e.Item;
			bool wasActive = child.Active;
			child.parent = this;
			child.childIndex = e.Index;
			if (child.self != IntPtr.Zero)
				GameObject_OnParentChanged_private(child.self, this.self);
			child.SetWorld(this.world);
			if (child.Active != wasActive)
				child.UpdateActive();
			var args = new GameObjectListItemArgs(child, this);
			for (var current = this; current != null; current = current.parent)
				current.anyChildGameObjectAddedHandler?.Invoke(current, args);
			this.world?.OnAnyObjectAdded(args);
			this.OnChanged();
		}

		private void children_ItemRemoved(IndexedGameObjectListItemArgs e)
		{
			var child = e.Item;
			bool wasActive = child.Active;
			child.parent = null;
			child.childIndex = -1;
			if (child.self != IntPtr.Zero)
				GameObject_OnParentChanged_private(child.self, IntPtr.Zero);
			if (child.Active != wasActive)
				child.UpdateActive();
			var args = new GameObjectListItemArgs(child, this);
			for (var current = this; current != null; current = current.parent)
				current.anyChildGameObjectRemovedHandler?.Invoke(current, args);
			this.world?.OnAnyObjectRemoved(args);
			this.OnChanged();
		}

		/// <summary>
		/// An object takes the world of the tree it joins, and so do its descendants.
		/// </summary>
		private void SetWorld(World newWorld)
		{
			if (newWorld == null || this.world == newWorld)
				return;
			this.world = newWorld;
			for (int i = 0; i < this.children.Count; i++)
				this.children[i].SetWorld(newWorld);
		}

		/// <summary>
		/// Every game object of the world, the root first, in the order asked for.
		/// </summary>
		public static IEnumerable<GameObject> FromWorld(World world, Recursion recursion)
		{
			var root = world?.Root;
			if (root == null)
				return Enumerable.Empty<GameObject>();
			return root.SelfAndDescendants(recursion);
		}

		/// <summary>
		/// This object and all objects below it, each before its children.
		/// </summary>
		public IEnumerable<GameObject> GetAllObjects()
		{
			return SelfAndDescendants(Recursion.PreOrder);
		}

		private IEnumerable<GameObject> SelfAndDescendants(Recursion recursion)
		{
			if (recursion != Recursion.PostOrder)
				yield return this;
			for (int i = 0; i < this.children.Count; i++)
			{
				foreach (var descendant in this.children[i].SelfAndDescendants(recursion))
					yield return descendant;
			}
			if (recursion == Recursion.PostOrder)
				yield return this;
		}

		#endregion

		#region Components

		public IList<Component> Components { get { return this.components; } }

		/// <summary>
		/// Creates a component of the type on this object: the new component is owned by this
		/// object from its constructor on, then added to the list.
		/// </summary>
		public T AddComponent<T>() where T : Component
		{
			return (T)this.AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException(type + " is not a component type that can be created", "type");
			Component component;
			var owners = Component.ConstructorOwnerStack.Value;
			owners.Push(this);
			try
			{
				component = (Component)Activator.CreateInstance(type, true);
			}
			finally
			{
				owners.Pop();
			}
			this.components.Add(component);
			return component;
		}

		/// <summary>
		/// Adds a component that was made for this object, or moves one from another object here.
		/// </summary>
		public void AddComponent(Component component)
		{
			this.InsertComponentAt(component, this.components.Count);
		}

		public void InsertComponentAt(Component component, int index)
		{
			if (component == null)
				throw new ArgumentNullException("component");
			var holder = component.GameObject;
			if (holder != null && holder.components.Contains(component))
			{
				if (holder == this)
				{
					int current = this.components.IndexOf(component);
					if (current == index)
						return;
					this.components.RemoveAt(current);
					index = System.Math.Min(index, this.components.Count);
				}
				else
					holder.components.Remove(component);
			}
			this.components.Insert(index, component);
		}

		/// <summary>
		/// Removes and destroys the component; false when this object doesn't hold it.
		/// </summary>
		public bool RemoveComponent(Component component)
		{
			return component != null && this.components.Remove(component);
		}

		public bool RemoveComponent<T>() where T : Component
		{
			return this.RemoveComponent(this.GetComponent<T>());
		}

		private void components_BeforeItemAdded(IndexedComponentListItemArgs e)
		{
			var holder = e.Item.GameObject;
			if (holder != null && holder != this && holder.components.Contains(e.Item))
				throw new InvalidOperationException(e.Item.Path + " belongs to another game object");
		}

		private void components_ItemAdded(IndexedComponentListItemArgs e)
		{
			var component = e.Item;
			component.SetGameObject(this);
			((IEngineFriendComponent)component).Attach();
			var args = new ComponentListItemArgs(component, this);
			this.componentAddedHandler?.Invoke(this, args);
			for (var current = this; current != null; current = current.parent)
				current.anyChildComponentAddedHandler?.Invoke(current, args);
			this.world?.OnAnyComponentAdded(args);
			this.OnChanged();
		}

		private void components_ItemRemoved(IndexedComponentListItemArgs e)
		{
			var component = e.Item;
			var args = new ComponentListItemArgs(component, this);
			((IEngineFriendComponent)component).Detach();
			this.componentRemovedHandler?.Invoke(this, args);
			for (var current = this; current != null; current = current.parent)
				current.anyChildComponentRemovedHandler?.Invoke(current, args);
			this.world?.OnAnyComponentRemoved(args);
			this.OnChanged();
		}

		/// <summary>
		/// The components of this object, in order.
		/// </summary>
		public IEnumerable<Component> GetComponents()
		{
			return this.components;
		}

		/// <summary>
		/// The components of the type or derived from it; includeDisabled false leaves out those
		/// that are not enabled.
		/// </summary>
		public IEnumerable<T> GetComponents<T>(bool includeDisabled = true) where T : class
		{
			for (int i = 0; i < this.components.Count; i++)
			{
				if (this.components[i] is T found && (includeDisabled || this.components[i].Enabled))
					yield return found;
			}
		}

		public IEnumerable<Component> GetComponents(Type type, bool includeDisabled = true)
		{
			return this.GetComponents<Component>(includeDisabled).Where(component => type.IsInstanceOfType(component));
		}

		/// <summary>
		/// The first component of the type or derived from it, or null.
		/// </summary>
		public T GetComponent<T>(bool includeDisabled = true) where T : class
		{
			return this.GetComponents<T>(includeDisabled).FirstOrDefault();
		}

		/// <summary>
		/// The first component of the type on this object or the nearest of its parents, or null.
		/// </summary>
		public T GetComponentInParent<T>() where T : class
		{
			for (GameObject node = this; node != null; node = node.parent)
			{
				T component = node.GetComponent<T>();
				if (component != null)
					return component;
			}
			return null;
		}

		public Component GetComponent(Type type, bool includeDisabled = true)
		{
			return this.GetComponents(type, includeDisabled).FirstOrDefault();
		}

		public bool HasComponent<T>() where T : class
		{
			return this.GetComponent<T>() != null;
		}

		/// <summary>
		/// The first component of the type or derived from it; false when there is none.
		/// </summary>
		public bool TryGetComponent<T>(out T component) where T : class
		{
			component = this.GetComponent<T>();
			return component != null;
		}

		/// <summary>
		/// The first component of the type or derived from it; null when there is none.
		/// </summary>
		public T TryGetComponent<T>() where T : class
		{
			return this.GetComponent<T>();
		}

		/// <summary>
		/// The component of that name on this object; false when there is none.
		/// </summary>
		public bool TryGetComponent(string name, out Component component)
		{
			component = this.components.FirstOrDefault(c => c.Name == name);
			return component != null;
		}

		/// <summary>
		/// The component of that name on this object or below it, depth first.
		/// </summary>
		public bool TryGetComponentRecursive(string name, out Component component)
		{
			component = this.GetComponentsInChildren<Component>().FirstOrDefault(c => c.Name == name);
			return component != null;
		}

		/// <summary>
		/// The components of the type on this object and all objects below it, depth first.
		/// </summary>
		public IEnumerable<T> GetComponentsInChildren<T>(bool includeDisabled = true) where T : class
		{
			return this.SelfAndDescendants(Recursion.PreOrder).SelectMany(go => go.GetComponents<T>(includeDisabled));
		}

		/// <summary>
		/// The first component of the type on the object or below it, or null.
		/// </summary>
		public T FindComponent<T>() where T : class
		{
			return this.GetComponentInChildren<T>();
		}

		/// <summary>
		/// The first component of the type on the object or below it, or null.
		/// </summary>
		public static T GetFirstComponentOnDescendants<T>(GameObject gameObject) where T : class
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeDisabled = true) where T : class
		{
			return this.GetComponentsInChildren<T>(includeDisabled).FirstOrDefault();
		}

		/// <summary>
		/// The components below this object, this object's own included, that pass the filter.
		/// </summary>
		public IEnumerable<Component> GetComponentsRecursive(Func<Component, bool> filter)
		{
			return this.GetComponentsInChildren<Component>().Where(filter);
		}

		/// <summary>
		/// The children at a relative path ("a/b"): the object there, or nothing.
		/// </summary>
		public IEnumerable<GameObject> GetComponentsInChildren(string path)
		{
			var found = this.Find(path);
			if (found != null)
				yield return found;
		}

		/// <summary>
		/// The objects below this one, at any depth, whose name is the given one.
		/// </summary>
		public IEnumerable<GameObject> GetComponentsInChildrenRecursive(string name)
		{
			return this.Descendants.Where(go => go.name == name);
		}

		public IEnumerable<GameObject> GetComponentsInChildren(Func<GameObject, bool> filter)
		{
			return this.children.Where(filter);
		}

		public IEnumerable<GameObject> GetComponentsInChildrenRecursive(Func<GameObject, bool> filter)
		{
			return this.Descendants.Where(filter);
		}

		#endregion

		#region Status

		/// <summary>
		/// The object's own switch: an object is active only when it and all its parents are
		/// enabled.
		/// </summary>
		public bool Enabled
		{
			get { return (this.statusFlags & StatusFlags.Enabled) != 0; }
			set
			{
				if (this.Enabled == value)
					return;
				this.SetStatus(StatusFlags.Enabled, value);
				if (this.self != IntPtr.Zero)
					GameObject_SetEnabled_private(this.self, value);
				this.UpdateActive();
			}
		}

		public bool ActiveSelf { get { return this.Enabled; } }

		public void SetActive(bool value)
		{
			this.Enabled = value;
		}

		/// <summary>
		/// Enabled, with every parent enabled, and not destroyed.
		/// </summary>
		public bool Active
		{
			get
			{
				for (var current = this; current != null; current = current.parent)
				{
					if ((current.statusFlags & (StatusFlags.Enabled | StatusFlags.Destroyed)) != StatusFlags.Enabled)
						return false;
				}
				return true;
			}
		}

		public bool Destroyed { get { return (this.statusFlags & StatusFlags.Destroyed) != 0; } }

		/// <summary>
		/// The names of the render layers the object is drawn in; RenderLayersChanged tells of a
		/// change.
		/// </summary>
		public string RenderLayers
		{
			get { return this.renderLayers; }
			set
			{
				if (this.renderLayers == value)
					return;
				this.renderLayers = value;
				this.renderLayerChangedHandler?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler RenderLayersChanged { add { this.renderLayerChangedHandler += value; } remove { this.renderLayerChangedHandler -= value; } }

		public FlagsType Flags { get { return this.flags; } set { this.flags = value; } }

		/// <summary>
		/// Whether touches pick the object: its Pickable flag.
		/// </summary>
		public bool Touchable
		{
			get { return (this.flags & FlagsType.Pickable) != 0; }
			set { this.flags = value ? this.flags | FlagsType.Pickable : this.flags & ~FlagsType.Pickable; }
		}

		/// <summary>
		/// The pool that made this object, which takes it back; null for an object made outside a pool.
		/// </summary>
		public GameObjectPool Pool { get; set; }

		private Dictionary<string, object> scopes;

		/// <summary>
		/// The value, as text, at the path "component.member" of this object's T component (the path
		/// ends with the member's name); null without such a component or member.
		/// </summary>
		public string GetValue<T>(string path) where T : class
		{
			var component = this.GetComponent<T>();
			var member = path.Substring(path.LastIndexOf('.') + 1);
			return component?.GetType().GetProperty(member)?.GetValue(component)?.ToString();
		}

		private Action updateLateListeners;
		private static readonly List<GameObject> lateUpdatedObjects = new List<GameObject>();

		/// <summary>
		/// Called after the components' post-updates of every frame.
		/// </summary>
		public event Action UpdateLateListeners
		{
			add
			{
				if (this.updateLateListeners == null)
					lateUpdatedObjects.Add(this);
				this.updateLateListeners += value;
			}
			remove
			{
				this.updateLateListeners -= value;
				if (this.updateLateListeners == null)
					lateUpdatedObjects.Remove(this);
			}
		}

		/// <summary>
		/// Runs the late-update listeners of the world's live objects that have some; destroyed
		/// objects leave the list.
		/// </summary>
		internal static void UpdateLate(World world)
		{
			// Runs every frame: no copy of the list while no object listens.
			if (lateUpdatedObjects.Count == 0)
				return;
			lateUpdatedObjects.RemoveAll(gameObject => gameObject.Destroyed);
			foreach (var gameObject in lateUpdatedObjects.ToArray())
			{
				if (!gameObject.Destroyed && gameObject.world == world)
					gameObject.updateLateListeners?.Invoke();
			}
		}

		/// <summary>
		/// The object's scope of that name: one T kept per name on this object, made on first use.
		/// </summary>
		public T GetScope<T>(string name) where T : class
		{
			this.scopes ??= new Dictionary<string, object>();
			if (!this.scopes.TryGetValue(name, out var scope))
				this.scopes[name] = scope = Activator.CreateInstance<T>();
			return (T)scope;
		}

		/// <summary>
		/// A new object made from the template at that path in the running world (the scene root).
		/// </summary>
		public static GameObject AddGameObject(string path)
		{
			return Ixtarex.Engine.Scene.Root.CreateAsync(path, path).Result;
		}

		/// <summary>
		/// The object's box in its parent's space: its 2D box collider's size, scaled, around its
		/// local position; empty without a box collider.
		/// </summary>
		public Rect Bounds
		{
			get
			{
				var box = this.GetComponent<BoxCollider2D>();
				if (box == null)
					return default(Rect);
				float width = box.Size.X * this.LocalScale.X, height = box.Size.Y * this.LocalScale.Y;
				return new Rect(this.LocalPosition.X - width / 2, this.LocalPosition.Y - height / 2, width, height);
			}
		}

		public bool VisibleInPlayMode { get { return (this.flags & FlagsType.EditorOnly) == 0; } }

		public bool VisibleInStopMode { get { return true; } }

		public bool IsGameSpecific { get { return (this.flags & FlagsType.CanSave) != 0; } }

		public event EventHandler StatusChanged { add { this.statusChangedHandler += value; } remove { this.statusChangedHandler -= value; } }

		private void SetStatus(StatusFlags flag, bool value)
		{
			var old = this.statusFlags;
			this.statusFlags = value ? old | flag : old & ~flag;
			if (old != this.statusFlags)
				this.statusChangedHandler?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Tells the components here and below that the object's activity may have changed.
		/// </summary>
		private void UpdateActive()
		{
			for (int i = 0; i < this.components.Count; i++)
				this.components[i].UpdateActive();
			for (int i = 0; i < this.children.Count; i++)
				this.children[i].UpdateActive();
		}

		/// <summary>
		/// Destroys the children, then the components, takes the object from its parent and frees
		/// the native object. A second call does nothing.
		/// </summary>
		public void Destroy()
		{
			if (this.Destroyed)
				return;
			while (this.children.Count > 0)
				this.children[this.children.Count - 1].Destroy();
			// A component's destruction may destroy this object again (a tile's level does), which
			// takes the rest of the components at once.
			while (this.components.Count > 0)
				this.components.RemoveAt(this.components.Count - 1);
			this.SetStatus(StatusFlags.Destroyed, true);
			this.parent?.children.Remove(this);
			this.DisposeNative();
		}

		/// <summary>
		/// Gives up an object its user is done with. No pool keeps loaded objects, so it is destroyed.
		/// </summary>
		public void Recycle()
		{
			this.Destroy();
		}

		bool ILockable.Locked { get { return (this.statusFlags & StatusFlags.Locked) != 0; } }

		event EventHandler ILockable.LockedChanged { add { this.lockedChanged += value; } remove { this.lockedChanged -= value; } }

		event ValueChangedEventHandler<object> IVolatileObject.ReferenceChanged { add { this.referenceChanged += value; } remove { this.referenceChanged -= value; } }

		void IVolatileObject.OnReferenceChanged(object newReference)
		{
			this.referenceChanged?.Invoke(this, new ValueChangedEventArgs<object>(newReference));
		}

		#endregion

		#region Events

		public event EventHandler Changed { add { this.changedHandler += value; } remove { this.changedHandler -= value; } }

		private void OnChanged()
		{
			this.changedHandler?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler<ComponentListItemArgs> ComponentAdded { add { this.componentAddedHandler += value; } remove { this.componentAddedHandler -= value; } }

		public event EventHandler<ComponentListItemArgs> ComponentRemoved { add { this.componentRemovedHandler += value; } remove { this.componentRemovedHandler -= value; } }

		/// <summary>
		/// Raised on this object and each of its parents when a component is added anywhere below.
		/// </summary>
		public event EventHandler<ComponentListItemArgs> AnyChildComponentAdded { add { this.anyChildComponentAddedHandler += value; } remove { this.anyChildComponentAddedHandler -= value; } }

		public event EventHandler<ComponentListItemArgs> AnyChildComponentRemoved { add { this.anyChildComponentRemovedHandler += value; } remove { this.anyChildComponentRemovedHandler -= value; } }

		public event EventHandler<GameObjectListItemArgs> AnyChildGameObjectAdded { add { this.anyChildGameObjectAddedHandler += value; } remove { this.anyChildGameObjectAddedHandler -= value; } }

		public event EventHandler<GameObjectListItemArgs> AnyChildGameObjectRemoved { add { this.anyChildGameObjectRemovedHandler += value; } remove { this.anyChildGameObjectRemovedHandler -= value; } }

		public void AddHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
			where T : RoutedEventArgs
		{
			this.handlers = RoutedEventNode.AddHandler(this.handlers, routedEvent, handler);
		}

		public void RemoveHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
			where T : RoutedEventArgs
		{
			this.handlers = RoutedEventNode.RemoveHandler(this.handlers, routedEvent, handler);
		}

		public void RaiseEvent<T>(RoutedEvent<T> routedEvent, T args)
			where T : RoutedEventArgs
		{
			args.Node = this;
			RoutedEventNode.RaiseEvent(this.handlers, routedEvent, args);
		}

		#endregion

		#region Transform

		public unsafe Vector3 LocalPosition
		{
			get { Vector3 value; GameObject_GetLocalPosition_private(this.self, (IntPtr)(&value)); return value; }
			set { GameObject_SetLocalPosition_private(this.self, (IntPtr)(&value)); }
		}

		public unsafe Quaternion LocalRotation
		{
			get { Quaternion value; GameObject_GetLocalRotation_private(this.self, (IntPtr)(&value)); return value; }
			set { GameObject_SetLocalRotation_private(this.self, (IntPtr)(&value)); }
		}

		public unsafe Vector3 LocalScale
		{
			get { Vector3 value; GameObject_GetLocalScale_private(this.self, (IntPtr)(&value)); return value; }
			set { GameObject_SetLocalScale_private(this.self, (IntPtr)(&value)); }
		}

		public unsafe Vector3 WorldPosition
		{
			get { Vector3 value; GameObject_GetWorldPosition_private(this.self, (IntPtr)(&value)); return value; }
			set { GameObject_SetWorldPosition_private(this.self, (IntPtr)(&value)); }
		}

		/// <summary>
		/// The centre of the bounds of the object's meshes, in the world; its position without one.
		/// </summary>
		public Vector3 WorldBoundingBoxCentre
		{
			get
			{
				var bounds = this.MeshBounds();
				return bounds.HasValue ? WorldPosition + bounds.Value.Center : WorldPosition;
			}
		}

		/// <summary>
		/// The bounds of the object's meshes merged into one box; null without one.
		/// </summary>
		private AxisBox3? MeshBounds()
		{
			var boxes = GetComponentsInChildren<MeshComponent>().Select(mesh => mesh.BoundingBox).ToList();
			return boxes.Count == 0 ? (AxisBox3?)null : AxisBox3.Merge(boxes);
		}

		public unsafe Quaternion WorldRotation
		{
			get { Quaternion value; GameObject_GetWorldRotation_private(this.self, (IntPtr)(&value)); return value; }
			set { GameObject_SetWorldRotation_private(this.self, (IntPtr)(&value)); }
		}

		public unsafe Vector3 WorldScale
		{
			get { Vector3 value; GameObject_GetWorldScale_private(this.self, (IntPtr)(&value)); return value; }
			set { GameObject_SetWorldScale_private(this.self, (IntPtr)(&value)); }
		}

		private Transform transformView;

		/// <summary>
		/// The object's placement (position, rotation, scale, parent) as one value.
		/// </summary>
		public Transform Transform { get { return this.transformView ?? (this.transformView = new Transform(this)); } }

		public Transform transform { get { return this.Transform; } }

		/// <summary>
		/// The renderer that draws the object's meshes, or null.
		/// </summary>
		public MeshRendererComponent Renderer { get { return this.GetComponent<MeshRendererComponent>(); } }

		/// <summary>
		/// Tells the object's listeners that its render layers are to be taken anew.
		/// </summary>
		public void RenderLayersUpdate()
		{
			this.renderLayerChangedHandler?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Has the object's renderers (and, if asked, those below it) take their meshes anew.
		/// </summary>
		public void RecreateRendererList(bool recursive)
		{
			foreach (var renderer in recursive ? this.GetComponentsInChildren<MeshRendererComponent>() : this.GetComponents<MeshRendererComponent>())
				renderer.Update();
		}

		/// <summary>
		/// The object itself, as a component's gameObject gives its object.
		/// </summary>
		public GameObject gameObject { get { return this; } }

		#endregion

		/// <summary>
		/// Whether the object is kept when another scene loads.
		/// </summary>
		public bool Persistent { get { return (this.flags & FlagsType.KeepOnLoad) != 0; } }

		/// <summary>
		/// The scheduler of the object's world, which runs put-off calls at its next update.
		/// </summary>
		public Scheduler Scheduler { get { return this.world?.Scheduler; } }

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			FastAccess.SetFastValue<GameObject>(__FastAccessMap, this, token, level, value);
		}

		public override string ToString()
		{
			return this.Path;
		}

		public partial class ComponentSceneOrderComparer : IComparer<Component>
		{
			public ComponentSceneOrderComparer()
			{
				this.gameObjectComparer = new GameObjectSceneOrderComparer();
			}

			/// <summary>
			/// Components in the order of their objects in the scene, then in their object's list.
			/// </summary>
			public int Compare(Component x, Component y)
			{
				if (x == y)
					return 0;
				int result = this.gameObjectComparer.Compare(x.GameObject, y.GameObject);
				if (result != 0 || x.GameObject == null)
					return result;
				return x.GameObject.components.IndexOf(x).CompareTo(y.GameObject.components.IndexOf(y));
			}
		}

		public partial class GameObjectSceneOrderComparer : IComparer<GameObject>
		{
			public GameObjectSceneOrderComparer()
			{
				this.indices1 = new int[MaxDepth];
				this.indices2 = new int[MaxDepth];
			}

			/// <summary>
			/// Objects in the scene's depth-first order: a parent before its children, siblings
			/// by their index. Each object's indices from the top are gathered, then compared.
			/// </summary>
			public int Compare(GameObject x, GameObject y)
			{
				if (x == y)
					return 0;
				if (x == null)
					return -1;
				if (y == null)
					return 1;
				this.indicesCount1 = Gather(x, this.indices1);
				this.indicesCount2 = Gather(y, this.indices2);
				int count = System.Math.Min(this.indicesCount1, this.indicesCount2);
				for (int i = 0; i < count; i++)
				{
					if (this.indices1[i] != this.indices2[i])
						return this.indices1[i].CompareTo(this.indices2[i]);
				}
				return this.indicesCount1.CompareTo(this.indicesCount2);
			}

			private static int Gather(GameObject gameObject, int[] indices)
			{
				int depth = 0;
				for (var current = gameObject; current.parent != null && depth < MaxDepth; current = current.parent)
					depth++;
				int count = depth;
				for (var current = gameObject; current.parent != null && depth > 0; current = current.parent)
					indices[--depth] = current.parent.children.IndexOf(current);
				return count;
			}
		}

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

		/// <summary>
		/// The first object of the application's world, depth first from its root, that carries the tag
		/// (see <see cref="Tags"/>); null when none does.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			var root = GameApplication.Instance?.World?.Root;
			if (root == null)
				return null;
			for (var iterator = root.DepthFirstIterator(); iterator.MoveNext();)
			{
				if (iterator.Current.tags != null && iterator.Current.tags.Contains(tag))
					return iterator.Current;
			}
			return null;
		}

		#region Attributes

		private Dictionary<string, object> attributes;

		/// <summary>
		/// The value the object carries under that name (see <see cref="SetAttribute"/>); null when
		/// none was set.
		/// </summary>
		/// <summary>
		/// What the program hangs on the object, carried as its attribute "userData".
		/// </summary>
		public object userData
		{
			get { return this.GetAttribute(nameof(userData)); }
			set { this.SetAttribute(nameof(userData), value); }
		}

		public object GetAttribute(string name)
		{
			object value = null;
			this.attributes?.TryGetValue(name, out value);
			return value;
		}

		/// <summary>
		/// The value under that name when it is a T; the default of T otherwise.
		/// </summary>
		public T GetAttribute<T>(string name)
		{
			return this.GetAttribute(name) is T value ? value : default(T);
		}

		public void SetAttribute(string name, object value)
		{
			(this.attributes ?? (this.attributes = new Dictionary<string, object>()))[name] = value;
		}

		#endregion

		/// <summary>
		/// Turns the object on, so that its components start (an effect object plays).
		/// </summary>
		public void Start()
		{
			this.SetActive(true);
		}

		/// <summary>
		/// Turns the object off, so that its components are deactivated.
		/// </summary>
		public void Stop()
		{
			this.SetActive(false);
		}

		/// <summary>
		/// The type of the object's first component; null when it has none.
		/// </summary>
		public Type GetComponentType()
		{
			return this.components.Count == 0 ? null : this.components[0].GetType();
		}

		/// <summary>
		/// The object itself while it stands (not destroyed); null once it is destroyed.
		/// </summary>
		public GameObject NodeOrNull => this.Destroyed ? null : this;

		private ActivationDelegate onDeactivated;
		private bool enabledWhenDeactivatedWatched;

		/// <summary>
		/// Called with the object each time it is switched off (Enabled turns false).
		/// </summary>
		public ActivationDelegate OnDeactivated
		{
			get { return this.onDeactivated; }
			set
			{
				if (this.onDeactivated == null && value != null)
				{
					this.enabledWhenDeactivatedWatched = this.Enabled;
					this.StatusChanged += this.RaiseDeactivated;
				}
				else if (this.onDeactivated != null && value == null)
					this.StatusChanged -= this.RaiseDeactivated;
				this.onDeactivated = value;
			}
		}

		private void RaiseDeactivated(object sender, EventArgs e)
		{
			bool wasEnabled = this.enabledWhenDeactivatedWatched;
			this.enabledWhenDeactivatedWatched = this.Enabled;
			if (wasEnabled && !this.Enabled)
				this.onDeactivated?.Invoke(this);
		}

		/// <summary>
		/// The height of the bounds of the object's meshes; 0 without one.
		/// </summary>
		public float Height
		{
			get { return this.MeshBounds()?.Size.Y ?? 0; }
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_SetMatrix_private(IntPtr self, IntPtr value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_SetTmpMatrix_private(IntPtr self, IntPtr value);

		/// <summary>
		/// Sets the object's own transform to the matrix (a UI world object places its object so).
		/// </summary>
		public unsafe void SetMatrix(UI.Flash.Geom.Matrix matrix)
		{
			GameObject_SetMatrix_private(this.self, (IntPtr)(&matrix));
		}

		/// <summary>
		/// The matrix the object is drawn with this time, in place of its own transform.
		/// </summary>
		public unsafe void SetTmpMatrix(UI.Flash.Geom.Matrix matrix)
		{
			GameObject_SetTmpMatrix_private(this.self, (IntPtr)(&matrix));
		}

		/// <summary>
		/// The object's orientation: its world rotation.
		/// </summary>
		public Quaternion Orientation { get { return WorldRotation; } set { WorldRotation = value; } }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void GameObject_AddRef(IntPtr self);

		/// <summary>
		/// Adds a reference to the native object, which keeps it alive while a holder uses it.
		/// </summary>
		public void AddRef()
		{
			GameObject_AddRef(this.self);
		}

		/// <summary>
		/// The first component of this object that is a T and meets the condition; null if none.
		/// </summary>
		public T GetComponent<T>(Func<T, bool> predicate) where T : class
		{
			return GetComponents<T>().FirstOrDefault(predicate);
		}

		/// <summary>
		/// The object's transform, kept once made.
		/// </summary>
		public Transform CachedTransform { get { return this.Transform; } }

		/// <summary>
		/// Loads the template that data names ("tname") into this object and puts it under parent;
		/// the modifier then gets the loaded object.
		/// </summary>
		public void Load(Newtonsoft.Json.Linq.JObject data, GameObject parent, Action<GameObject> modifier = null)
		{
			var template = TemplateManager.Default.Load((string)data["tname"]).Result;
			if (template.LoadError == TObject.Error.None)
				template.ApplyTo(this);
			parent?.AddChild(this);
			modifier?.Invoke(this);
		}

		/// <summary>
		/// Turns the object on, as Start does.
		/// </summary>
		public void Activate()
		{
			this.Start();
		}

		/// <summary>
		/// Called once every frame, after the components' updates.
		/// </summary>
		public event Action OnUpdate { add { this.UpdateLateListeners += value; } remove { this.UpdateLateListeners -= value; } }

		/// <summary>
		/// Called with the object when it stops (is switched off).
		/// </summary>
		public event ActivationDelegate OnStop { add { this.OnDeactivated += value; } remove { this.OnDeactivated -= value; } }

		/// <summary>
		/// The time of the clock the object's animations run on.
		/// </summary>
		public Time Time { get { return UI.Animation.TimerUtils.Time; } }

		/// <summary>
		/// The object as a node of the scene.
		/// </summary>
		public IGameNode Node { get { return this; } }
	}
}
