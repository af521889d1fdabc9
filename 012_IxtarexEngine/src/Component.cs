global using Component = Ixtarex.Engine.Component; // the engine's Component in every file, not System.ComponentModel's
namespace Ixtarex.Engine
{
	using System;
	using System.Collections;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.Versioning;
	using System.Threading;
	using Ixtarex.Aspects;
	using Ixtarex.Collections;
	using Ixtarex.Sequences;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using Ixtarex.Logs;
	using System.Linq;

	[FastAccessAttribute]
	[DebuggerDisplay("{Path}")]
	public abstract partial class Component : IGameNode,  ITemplatable, IVolatileObject, IEngineFriendComponent, ILockable, IRoutedEventNode, IFastAccess, IComponent
	{
		/// <summary>
		/// Default names keyed by exact Type, so a subclass does not match its base type's entry;
		/// a type with no entry is named after itself, and takes that entry on first use. The map
		/// is static, hence the concurrent dictionary. (The first commit seeded the map with 15
		/// entries, for Transform, GraphicsCmp, RectTransform, Rigidbody, Camera, Light,
		/// VideoPlayerCmp, WebviewCmp, TextGUICmp, ImageGUICmp, BoxCollider, SphereCollider,
		/// MeshCollider, CapsuleCollider and AudioSourceCmp. None of these types exists anywhere
		/// in this program, so those entries cannot compile and are left out.)
		/// </summary>
		private static ConcurrentDictionary<Type, string> defaultNames = new ConcurrentDictionary<Type, string>();

		/// <summary>
		/// Holds the GameObjects currently creating components on this thread; the top entry
		/// becomes the owner of each new Component.
		/// </summary>
		internal static System.Threading.ThreadLocal<Stack<GameObject>> ConstructorOwnerStack = new System.Threading.ThreadLocal<Stack<GameObject>>(() => new Stack<GameObject>());

		/// <summary>
		/// Gets the <see cref="GameObject"/> the <see cref="Component"/> is attached to. May return <c>null</c>.
		/// </summary>
		private GameObject gameobject;



		private EventHandler lockedChanged;
		private Dictionary<string, object> extensions;
		/// <summary>
		/// Static, so cached PathQuery objects are shared by all components and threads.
		/// </summary>
		private static ConcurrentDictionary<string, PathQuery> queryCache;



		/// <summary>
		/// Starts at -1, a value no list index can take.
		/// </summary>
		internal int cachedIndex = -1;
		EventHandler changed;
		private ValueChangedEventHandler<object> referenceChanged;
		private string name;
		private FlagsType flags;
		private StatusFlags status;
		private bool paused;
		private EventBinder events;
		private PropertyChangedDelegate propertyChanged;
		private Action<Component> destroying;
		private EventHandler<StatusChangedArgs> onStatusChanged;
		private CancellationTokenSource source;
		private RoutedEventNodeHandlers handlers;
		private ComponentGroupTable groupTable = null;


		/// <summary>
		/// A single log with no component, created once for the whole type.
		/// </summary>
		private static ComponentLog empty = new ComponentLog(null);





		private TObject template;
		private ITemplateConverter templateConverter;
		private string templateLayer;
		private Ixtarex.Collections.HashSet<TName> overrides;
		/// <summary>
		/// Static, holding one default template per component type for all instances.
		/// </summary>
		private static ConcurrentDictionary<Type, TObject> defaultTemplates = new ConcurrentDictionary<Type, TObject>();
		// User-defineable constructor.
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected Component()
		{
			// The code creating a component for a GameObject pushes it onto this thread's stack
			// before the constructor runs and pops it afterwards; a component made on its own
			// (new, then AddComponent) has no owner until it is added. Because the stack is per
			// thread, components built on two threads at once each see their own owner, and
			// nested creation sees the innermost owner.
			this.gameobject = ConstructorOwnerStack.Value.Count > 0 ? ConstructorOwnerStack.Value.Peek() : null;
			this.status = StatusFlags.Enabled;
		}

		/// <summary>
		/// Gets or sets the name of this component.
		/// </summary>
		[Browsable(true), Category("000.Component"), TemplateIgnore(true), NodeName, AllowEmpty(false), AllowNull(false)]
		public virtual string Name
		{
			get { return this.name ?? defaultNames.GetOrAdd(this.GetType(), type => type.Name); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.SetName(value); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetName(string newName, bool renameDuplicate = false)
		{
			// With renameDuplicate, a name that another component of the same game object already has
			// takes a number: "Timer", "Timer1", "Timer2"...
			if (renameDuplicate && this.GameObject != null)
			{
				var baseName = newName;
				for (int i = 1; this.GameObject.Components.Any(c => c != this && c.Name == newName); i++)
					newName = baseName + i;
			}
			if (this.name == newName)
				return;
			this.name = newName;
			this.OnPropertyChanged(nameof(Name));
		}

		GameObject IGameNode.ParentNode { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.gameobject; } }

		/// <summary>
		/// Gets the <see cref="GameObject"/> the <see cref="Component"/> is attached to. May return <c>null</c>.
		/// </summary>
		[Browsable(false)]
		public GameObject GameObject
		{
			get { return this.gameobject; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { this.gameobject = value; }
		}

		public GameObject gameObject { get { return this.gameobject; } }

		public bool enabled { get { return this.Enabled; } set { this.Enabled = value; } }

		/// <summary>
		/// The game object that holds this component.
		/// </summary>
		protected GameObject owner { get { return this.gameobject; } }

		/// <summary>
		/// Destroys the object (one the component made) at once.
		/// </summary>
		protected void FastDestroy(GameObject gameObject)
		{
			gameObject?.Destroy();
		}

		/// <summary>
		/// The placement of the component's game object, or null without one.
		/// </summary>
		public Transform Transform { get { return this.gameobject?.Transform; } }

		public Transform transform { get { return this.gameobject?.Transform; } }

		/// <summary>
		/// A component of the given type on this component's game object, or null.
		/// </summary>
		public T GetComponent<T>() where T : class
		{
			return this.gameobject?.GetComponent<T>();
		}

		/// <summary>
		/// The components of the type on the component's object; none while it has no object.
		/// </summary>
		public IEnumerable<T> GetComponents<T>() where T : class
		{
			return this.gameobject?.GetComponents<T>() ?? Enumerable.Empty<T>();
		}

		/// <summary>
		/// The first T on this component's game object or below it.
		/// </summary>
		public T GetChild<T>() where T : class
		{
			return this.gameobject?.GetComponentInChildren<T>();
		}

		/// <summary>
		/// The game object that adds this component to its list takes it.
		/// </summary>
		internal void SetGameObject(GameObject owner)
		{
			this.GameObject = owner;
		}

		/// <summary>
		/// Gets the <see cref="GameObject"/> this <see cref="Component"/> is attached to, followed by its parents.
		/// </summary>
		[PassCheckSum]
		public IEnumerable<GameObject> Parents
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The sequence is empty for a component with no GameObject. Enumeration is
				// deferred, so GameObject is read when enumeration starts, not when the property
				// is read.
				if (this.GameObject == null)
					yield break;

				// The component's own GameObject comes first, then its parents in the order
				// GameObject.Parents gives them.
				yield return this.GameObject;

				foreach (GameObject parent in this.GameObject.Parents)
					yield return parent;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IEngineFriendComponent.Attach()
		{
			// Added to a game object: created, and started if the object is active.
			this.status &= ~StatusFlags.Detached;
			this.InvokeCreate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IEngineFriendComponent.Detach()
		{
			// Removed from its game object: stopped and destroyed.
			this.InvokeDestroy();
			this.status |= StatusFlags.Detached;
		}

		public World World { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.GameObject?.World; } }

		/// <summary>
		/// Takes the component from its game object, which stops and destroys it.
		/// </summary>
		public void Destroy()
		{
			if (this.GameObject == null || !this.GameObject.RemoveComponent(this))
				this.InvokeDestroy();
		}

		/// <summary>
		/// Gets or sets whether this <see cref="Component"/> is enabled or not.
		/// </summary>
		[Category("000.Component")]
		public bool Enabled
		{
			get { return (this.status & StatusFlags.Enabled) != 0; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (this.Enabled == value)
					return;
				this.SetStatus(StatusFlags.Enabled, value);
				this.UpdateActive();
			}
		}

		bool ILockable.Locked
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Always reports unlocked; LockedChanged can still be raised through
				// OnLockedChanged.
				return false;
			}
		}

		event EventHandler ILockable.LockedChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.lockedChanged += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.lockedChanged -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void OnLockedChanged()
		{
			// With no subscribers nothing is raised.
			if (this.lockedChanged != null)
				this.lockedChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Gets wether this <see cref="Component"/> will be visible when the game is playing.
		/// </summary>
		public bool VisibleInPlayMode { [MethodImpl(MethodImplOptions.NoInlining)] get => this.GameObject != null && this.GameObject.VisibleInPlayMode; }

		/// <summary>
		/// Gets wether this <see cref="Component"/> will be visible when the game is stopped.
		/// </summary>
		public bool VisibleInStopMode { [MethodImpl(MethodImplOptions.NoInlining)] get => this.GameObject != null && this.GameObject.VisibleInStopMode; }

		/// <summary>
		/// Gets the path to this <see cref="Component"/>, formatted like a file system path. For example: <code>/GameObject/ChildObject|2/Transform</code>.
		/// </summary>
		[PassCheckSum]
		public string Path
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (this.GameObject == null)
					return this.Name;
				var objectPath = this.GameObject.Path;
				return (objectPath == "/" ? objectPath : objectPath + "/") + this.Name;
			}
		}

		/// <summary>
		///  Gets wether this <see cref="Component"/> is supposed to be exported with a specific game.
		/// </summary>
		public bool IsGameSpecific { [MethodImpl(MethodImplOptions.NoInlining)] get => GameObject != null && GameObject.IsGameSpecific; }

		/// <summary>
		/// Sets a value that is attached to this particular component instance.
		/// <para/>
		/// This function is required because the <see cref="ObjectConverter"/> complains if an object it should serialize implements
		/// the <see cref="IReadOnlyDictionary{TKey, TValue}"/> interface.
		/// </summary>
		/// <param name="key">The key of the value to set.</param>
		/// <param name="value">The value to set.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetExtension(string key, object value)
		{
			if (this.extensions == null)
				this.extensions = new Dictionary<string, object>();
			this.extensions[key] = value;
		}

		/// <summary>
		/// Method for implementing initialization logic when the first OnStart event is triggered.<para />
		/// An OnStart event is triggered when the game starts and each time a <see cref="Component"/> or its parent <see cref="GameObject"/> is enabled.<para />
		/// An OnStart event could be skipped if the <see cref="Component"/> or its parent <see cref="GameObject"/>,
		/// was enabled in an earlier OnStart call during the same frame.<para />
		/// An OnStop event is triggered when the game stops and each time a <see cref="Component"/> or its parent <see cref="GameObject"/> is disabled.
		/// <para />
		/// This is somewhat equivalent to the Unity/Unreal BeginPlay event for <see cref="Component"/>s, but it can
		/// and will repeat if the <see cref="Component"/> is disabled and re-enabled.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnStart()
		{
		}

		/// <summary>
		/// Method for implementing post-initialization logic.
		/// This method is called after OnStart and after all of the engine's components received OnStart events.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnPostStart()
		{
		}

		/// <summary>
		/// Method for implementing de-initialization and clean-up logic.<para />
		/// The event is triggered in the same frame that disabled one of its parent <see cref="GameObject"/>s or the <see cref="Component" /> itself.<para />
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnStop()
		{
		}

		/// <summary>
		/// Method for implementing behaviour when this <see cref="Component"/> is attached to a <see cref="GameObject"/>.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnCreate()
		{
		}

		/// <summary>
		/// Method for implementing behaviour when this <see cref="Component"/> is removed from its parent <see cref="GameObject"/>.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnDestroy()
		{
		}

		/// <summary>
		/// Method for implementing behaviour when <see cref="Component.Enabled"/> changes to true.
		/// <para/>
		/// This method will <b>not</b> be called the first time the Component is enabled.
		/// Use <see cref="OnStart"/> to implement initialization logic that's only necessary started.
		/// <para/>
		/// Note that unlike <see cref="OnCreate"/> and <see cref="OnDestroy"/>, this method
		/// will also be called when one of a parent <see cref="GameObject"/> is re-enabled.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnActivate()
		{
		}

		/// <summary>
		/// Method for implementing behaviour when <see cref="Component.Enabled"/> changes to false.
		/// <para/>
		/// Note that unlike <see cref="OnCreate"/> and <see cref="OnDestroy"/>, this method
		/// will also be called when one of the parent <see cref="GameObject"/>s is disabled.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnDeactivate()
		{
		}

		/// <summary>
		/// Method called once per frame when playing or not. Use <see cref="Game.IsRunning"/> to test when the game is playing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnEditorUpdate()
		{
		}

		/// <summary>
		/// Method called once per frame when playing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnUpdate()
		{
		}

		/// <summary>
		/// Method called before any script or component is updated ni the current frame
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnConstantUpdate()
		{
		}

		/// <summary>
		/// Method called once per physical frame
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnPhysicsUpdate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnPostUpdate()
		{
		}

		/// <summary>
		/// Method called before the camera clears the render target, so if your component relies on other a texture cleared by other components, it should use this event instead
		/// </summary>
		/// <param name="renderInfo"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnBeforeRender(RenderInfo renderInfo)
		{
		}

		/// <summary>
		/// Method called once per frame after <see cref="OnUpdate"/> when playing to ask a <see cref="Component"/> to render output.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnRender(RenderInfo renderInfo)
		{
		}

		/// <summary>
		/// Method called directly after <see cref="OnRender"/> is performed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void OnPostRender(RenderInfo renderInfo)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void OnBeginRenderLayer(RenderInfo renderInfo)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void OnEndRenderLayer(RenderInfo renderInfo)
		{
		}

		/// <summary>
		/// Method called whenever the <see cref="Component"/> or one of its values in the inspector change.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChanged()
		{
		}

		/// <summary>
		/// Gets triggered if the <see cref="Component"/> or one of its values in the inspector change.
		/// <para/>
		/// <b>This event is highly discouraged. Use <see cref="Notify{T}(T, string)"/> instead.</b>
		/// </summary>
		public event EventHandler Changed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.changed += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.changed -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CreateEditors()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnQueryCreateEditors()
		{
		}

		event ValueChangedEventHandler<object> IVolatileObject.ReferenceChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.referenceChanged += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.referenceChanged -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IVolatileObject.OnReferenceChanged(object newReference)
		{
			if (this.referenceChanged != null)
				this.referenceChanged(this, new ValueChangedEventArgs<object>(newReference));
		}

		[Browsable(false), TemplateIgnore(false)]
		public FlagsType Flags
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Once EditorOnly is set the flags are frozen. Later assignments are ignored,
				// including ones that would clear EditorOnly itself.
				if ((this.flags & FlagsType.EditorOnly) != 0)
					return;
				this.flags = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetFlag(FlagsType flag, bool value)
		{
			// Same freeze as the Flags setter, so SetFlag(FlagsType.EditorOnly, false) cannot undo
			// it.
			if ((this.flags & FlagsType.EditorOnly) != 0)
				return;

			if (value)
				this.flags |= flag;
			else
				this.flags &= ~flag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetStatus(StatusFlags flag, bool value)
		{
			var old = this.status;
			this.status = value ? old | flag : old & ~flag;
			if (old == this.status)
				return;
			var handler = this.onStatusChanged;
			if (handler != null)
				handler(this, new StatusChangedArgs { OldFlags = old, NewFlags = this.status });
		}

		[TemplateIgnore(true), Browsable(false)]
		public bool CanSave
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// These three setters write this.flags directly and are not held back by
				// EditorOnly, unlike Flags and SetFlag.
				if (value)
					this.flags |= FlagsType.CanSave;
				else
					this.flags &= ~FlagsType.CanSave;
			}
		}

		[Browsable(false), TemplateIgnore(true)]
		public bool UpdateOnLoad
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value)
					this.flags |= FlagsType.UpdateOnLoad;
				else
					this.flags &= ~FlagsType.UpdateOnLoad;
			}
		}

		[TemplateIgnore(true), Browsable(false)]
		public bool UpdateOnPause
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value)
					this.flags |= FlagsType.UpdateOnPause;
				else
					this.flags &= ~FlagsType.UpdateOnPause;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitEventBinder()
		{
			this.events = new EventBinder(this);
			this.events.Destroying += this.componentEventBinder_Destroying;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void componentEventBinder_Destroying(Component cmp)
		{
			// Destroying is raised for the component being destroyed; only this component's own
			// destruction detaches the handler.
			if ((cmp != null) && (cmp == this))
			{
				this.events.Destroying -= this.componentEventBinder_Destroying;
			}
		}

		[TemplateIgnore(false), Category("900.Events"), AllowNull(false), AllowNullItem(false)]
		public EventBinder Events
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value == null)
					throw new ArgumentNullException();

				if (this.events == null)
					this.InitEventBinder();

				// tmp is used in ReplaceWith before it is tested for null, so this.events must
				// hold a binder once InitEventBinder has returned.
				var tmp = this.events;
				this.events = value;
				// The new binder is tied to this component before the old one takes its bindings.
				this.events.Component = this;
				// The old binder disposes itself, then adds every binding of the new one with
				// HandlerComponent set to its own component. It is disposed again below.
				tmp.ReplaceWith(this.events);
				if (tmp != null)
					tmp.Dispose();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			this.propertyChanged?.Invoke(this, propertyName);
		}

		/// <summary>
		/// Called from a property setter without a name, the compiler passes that property's name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Notify<T>(T value, [CallerMemberName]string name = null)
		{
			// The listeners of the property learn of it, then OnChanged and Changed.
			this.OnPropertyChanged(name);
			this.OnChanged();
			this.changed?.Invoke(this, EventArgs.Empty);
		}

		public event PropertyChangedDelegate PropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.propertyChanged += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.propertyChanged -= value;
			}
		}

		/// <summary>
		/// A component's events go on to its game object.
		/// </summary>
		IRoutedEventNode IRoutedEventNode.Parent { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.GameObject; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
			where T : RoutedEventArgs
		{
			this.handlers = RoutedEventNode.AddHandler(this.handlers, routedEvent, handler);
		}

		/// <summary>
		/// Hands the handler to the source's event of that name (its case aside); a source
		/// without such an event, or none, is left as it is.
		/// </summary>
		public void AddHandler(object source, string eventName, Delegate handler)
		{
			var sourceEvent = FindEvent(source, eventName);
			sourceEvent?.AddEventHandler(source, Delegate.CreateDelegate(sourceEvent.EventHandlerType, handler.Target, handler.Method));
		}

		public void RemoveHandler(object source, string eventName, Delegate handler)
		{
			var sourceEvent = FindEvent(source, eventName);
			sourceEvent?.RemoveEventHandler(source, Delegate.CreateDelegate(sourceEvent.EventHandlerType, handler.Target, handler.Method));
		}

		private static EventInfo FindEvent(object source, string eventName)
		{
			return source?.GetType().GetEvent(eventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
			where T : RoutedEventArgs
		{
			this.handlers = RoutedEventNode.RemoveHandler(this.handlers, routedEvent, handler);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RaiseEvent<T>(RoutedEvent<T> routedEvent, T args)
			where T : RoutedEventArgs
		{
			// As the world does: the component is the sender its handlers see.
			args.Node = this;
			RoutedEventNode.RaiseEvent(this.handlers, routedEvent, args);
		}

		/// <summary>
		/// Cancelled when the component is destroyed.
		/// </summary>
		public CancellationToken CancellationToken
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (this.source == null)
					this.source = new CancellationTokenSource();
				return this.source.Token;
			}
		}

		public event Action<Component> Destroying
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				destroying += value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				destroying -= value;
			}
		}

		[Scriptable(false)]
		public event EventHandler<StatusChangedArgs> OnStatusChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				this.onStatusChanged += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				this.onStatusChanged -= value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeGroupTable()
		{
		}

		public ComponentGroupTable GroupTable { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		/// <summary>
		/// The compiler fills file, member and line from the call site; passing explicit values
		/// replaces them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LogGeneric([CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void LogGeneric(System.Exception ex, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void LogGeneric(string message = null, System.Exception ex = null, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
		{
		}

		/// <summary>
		/// Gets a value for logging, per instance.
		/// </summary>
		[PassCheckSum]
		public ComponentLog Log { [MethodImpl(MethodImplOptions.NoInlining)] get => new ComponentLog(this); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void UpdateActive()
		{
			// Active: created, not destroyed, enabled, on an active game object. Turning active, a
			// component starts the first time and is activated after that; turning inactive, it is
			// deactivated.
			bool active = (this.status & (StatusFlags.Created | StatusFlags.Destroyed | StatusFlags.Enabled)) == (StatusFlags.Created | StatusFlags.Enabled)
				&& this.GameObject != null && this.GameObject.Active;
			if (active == this.Active)
				return;
			this.SetStatus(StatusFlags.Active, active);
			this.OnActiveChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnActiveChanged()
		{
			if (this.Active)
			{
				if (!this.Started)
					this.InvokeStart();
				else
					this.OnActivate();
			}
			else
				this.OnDeactivate();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void InvokeCreate()
		{
			if (this.Created || this.Destroyed)
				return;
			this.SetStatus(StatusFlags.Created, true);
			this.OnCreate();
			this.UpdateActive();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void InvokeDestroy()
		{
			if (!this.Created || this.Destroyed)
				return;
			this.InvokeStop();
			this.SetStatus(StatusFlags.Active, false);
			this.destroying?.Invoke(this);
			this.OnDestroy();
			this.SetStatus(StatusFlags.Destroyed, true);
			this.source?.Cancel();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void InvokeStart()
		{
			this.SetStatus(StatusFlags.Started, true);
			this.OnStart();
			this.InvokePostStart();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void InvokePostStart()
		{
			this.SetStatus(StatusFlags.PostStarted, true);
			this.OnPostStart();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void InvokeStop()
		{
			if (!this.Started)
				return;
			this.OnStop();
			this.SetStatus(StatusFlags.Started | StatusFlags.PostStarted, false);
		}

		[TemplateIgnore(true)]
		public bool Active { [MethodImpl(MethodImplOptions.NoInlining)] get { return (this.status & StatusFlags.Active) != 0; } }

		[TemplateIgnore(true)]
		public bool Created { [MethodImpl(MethodImplOptions.NoInlining)] get { return (this.status & StatusFlags.Created) != 0; } }

		public bool Started { [MethodImpl(MethodImplOptions.NoInlining)] get { return (this.status & StatusFlags.Started) != 0; } }
		public bool Destroyed { [MethodImpl(MethodImplOptions.NoInlining)] get { return (this.status & StatusFlags.Destroyed) != 0; } }

		/// <summary>
		/// Started, active and not paused by the world.
		/// </summary>
		[TemplateIgnore(true)]
		public bool IsRunning { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.Started && this.Active && !this.paused; } }

		/// <summary>
		/// Set by SetDirty when the component's data changed; the component clears it once it has
		/// brought itself up to date.
		/// </summary>
		[TemplateIgnore(true)]
		public bool IsDirty { get; set; }

		public void SetDirty()
		{
			this.IsDirty = true;
		}

		/// <summary>
		/// Stops the component running until Resume; the world pauses its running components so.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Pause()
		{
			this.paused = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Resume()
		{
			this.paused = false;
		}

		/// <summary>
		/// The component's place among its object's components, which run in that order; -1 when
		/// it has no object.
		/// </summary>
		[TemplateIgnore(true)]
		public int ExecutionOrder { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.GameObject != null ? this.GameObject.Components.IndexOf(this) : -1; } }

		/// <summary>
		/// Raised for a component made from a scene's template, with that template.
		/// </summary>
		public static event Action<Component, TObject> LoadedScene;

		internal static void OnLoadedScene(Component component, TObject template)
		{
			LoadedScene?.Invoke(component, template);
		}


		[TemplateIgnore(true), Browsable(false)]
		TObject ITemplatable.DefaultTemplate { [MethodImpl(MethodImplOptions.NoInlining)] get { TObject template; return defaultTemplates.TryGetValue(this.GetType(), out template) ? template : null; } }

		[Browsable(false)]
		public TObject Template { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.template; } }

		[TemplateIgnore(true), Browsable(false)]
		TObject ITemplatable.Template { [MethodImpl(MethodImplOptions.NoInlining)] set { this.template = value; } }

		[Browsable(false), TemplateIgnore(true)]
		ITemplateConverter ITemplatable.TemplateConverter { [MethodImpl(MethodImplOptions.NoInlining)] set { this.templateConverter = value; } }


		[Browsable(false), TemplateIgnore(true)]
		string ITemplatable.TemplateLayer { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.templateLayer; } [MethodImpl(MethodImplOptions.NoInlining)] set { this.templateLayer = value; } }


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTemplateOverride(TName name, bool value)
		{
			// An overridden member keeps its own value when the template is applied again.
			if (this.overrides == null)
				this.overrides = new Ixtarex.Collections.HashSet<TName>(TName.Comparer);
			if (value)
				this.overrides.Add(name);
			else
				this.overrides.Remove(name);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplatable.SetTemplateChild(string name, ITemplatable child)
		{
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void InitTemplate()
		{
		}




		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleDestroying(Component c)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleStatusChanged(object sender, StatusChangedArgs args)
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			this.SetFastValue(token, level, value);
		}

		/// <summary>
		/// Sets the member that the token names; a subclass that implements IFastAccess again hands on
		/// the tokens it has no case for (base.SetFastValue).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void SetFastValue(int token, int level, object value)
		{
			// Only levels -1 and 0 pass this test, and every case below also requires level >= 0,
			// so a call with level -1 changes nothing.
			if (level < -1 || level > 0)
				return;

			// Unknown tokens fall through without effect. A value of the wrong type makes the cast
			// throw InvalidCastException, and a null value for the bool cases throws
			// NullReferenceException on unboxing.
			switch (token)
			{
				case unchecked((int)0xC8F4ADFF):
					if (level >= 0)
					{
						this.Name = (string)value;
					}
					break;
				case unchecked((int)0x7A937DE5):
					if (level >= 0)
					{
						GameObject = (GameObject)value;
					}
					break;
				case unchecked((int)0x61B4DA23):
					if (level >= 0)
					{
						Enabled = (bool)value;
					}
					break;
				case unchecked((int)0xEA2FC818):
					if (level >= 0)
					{
						// Goes through the Flags setter, so the write is dropped while EditorOnly
						// is set.
						this.Flags = (FlagsType)value;
					}
					break;
				case unchecked((int)0xA42611BB):
					if (level >= 0)
					{
						this.CanSave = (bool)value;
					}
					break;
				case unchecked((int)0xC5A2FB66):
					if (level >= 0)
					{
						this.UpdateOnLoad = (bool)value;
					}
					break;
				case unchecked((int)0xF636BF88):
					if (level >= 0)
					{
						this.UpdateOnPause = (bool)value;
					}
					break;
				case unchecked((int)0xDBC45D77):
					if (level >= 0)
					{
						// Goes through the Events setter, so a null value throws
						// ArgumentNullException.
						this.Events = (EventBinder)value;
					}
					break;
			}
		}
		public partial class EventBinder : IList<EventBinder.EventBinding>, ICollection<EventBinder.EventBinding>, IEnumerable<EventBinder.EventBinding>, IEnumerable, IList, ICollection, IDisposable
		{
			private Component component = null;
			private Dictionary<Component, List<EventBinding>> boundComponents = new Dictionary<Component, List<EventBinding>>();
			private List<EventBinding> bindings = new List<EventBinding>();
			[MethodImpl(MethodImplOptions.NoInlining)]
			public EventBinder()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public EventBinder(Component component)
			{
				this.component = component;
			}

			public Component Component { [MethodImpl(MethodImplOptions.NoInlining)] set { this.component = value; } }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddBinding(EventBinding binding, int index = -1)
			{
				// -1 adds at the end. The binding is registered once it is complete, and again each time
				// it changes.
				if (index < 0)
					index = this.bindings.Count;
				this.bindings.Insert(index, binding);
				binding.Completed += this.Binding_Completed;
				binding.Changed += this.Binding_Changed;
				if (binding.IsComplete)
					this.RegisterBinding(binding);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void Binding_Completed(EventBinding binding)
			{
				this.RegisterBinding(binding);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void RegisterBinding(EventBinding binding)
			{
				// The handler component's bindings are kept per component, so that they are torn down
				// together when it is destroyed.
				var handler = binding.HandlerComponent;
				if (handler == null)
					return;
				List<EventBinding> eventBindings;
				if (!this.boundComponents.TryGetValue(handler, out eventBindings))
				{
					eventBindings = new List<EventBinding>();
					this.boundComponents.Add(handler, eventBindings);
					handler.Destroying += Component_Destroying;
				}
				if (!eventBindings.Contains(binding))
					eventBindings.Add(binding);
				binding.Register();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void Binding_Changed(EventBinding binding)
			{
				this.RegisterBinding(binding);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void RemoveComponentBindings(Component handlerComponent)
			{
				List<EventBinding> eventBindings;
				// A component with no bindings here is ignored. Otherwise each binding is
				// unregistered, then the list and its key are dropped and the Destroying
				// subscription removed, so the binder keeps no reference to that component.
				if (this.boundComponents.TryGetValue(handlerComponent, out eventBindings))
				{
					foreach (var eventBinding in eventBindings)
						eventBinding.Unregister();
					eventBindings.Clear();
					this.boundComponents.Remove(handlerComponent);
					handlerComponent.Destroying -= Component_Destroying;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void Component_Destroying(Component component)
			{
				// Bindings whose handler component is being destroyed are torn down at once, so
				// none of them fires into a destroyed component.
				RemoveComponentBindings(component);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void IList.Insert(int index, object value)
			{
				AddBinding((EventBinding)value, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void IList.Remove(object value)
			{
				this.Remove((EventBinding)value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void IList.RemoveAt(int index)
			{
				this.RemoveAt(index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void ICollection.CopyTo(Array array, int index)
			{
				// There is no bounds check. The array needs room for Count items from index, or
				// SetValue throws IndexOutOfRangeException partway, after the earlier items were
				// already written.
				for (int i = 0; i < this.bindings.Count; ++i)
					array.SetValue(this.bindings[i], index++);
			}

			bool IList.IsFixedSize { [MethodImpl(MethodImplOptions.NoInlining)] get => false;}

			bool IList.IsReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get => false;}

			int ICollection.Count { [MethodImpl(MethodImplOptions.NoInlining)] get => this.bindings.Count;}

			bool ICollection.IsSynchronized { [MethodImpl(MethodImplOptions.NoInlining)] get => false;}

			/// <summary>
			/// No synchronisation object is offered and IsSynchronized is false. Callers that share
			/// the list across threads must lock on something else.
			/// </summary>
			object ICollection.SyncRoot { [MethodImpl(MethodImplOptions.NoInlining)] get => null;}

			object IList.this[int index]
			{
				get
				{
					return this.bindings[index];
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this[index] = (EventBinding)value;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void IList<EventBinding>.Insert(int index, EventBinding item)
			{
				this.AddBinding(item, index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void IList<EventBinding>.RemoveAt(int index)
			{
				RemoveAt(index);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void ICollection<EventBinding>.Add(EventBinding item)
			{
				this.Add(item);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void ICollection<EventBinding>.Clear()
			{
				this.Clear();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void ICollection<EventBinding>.CopyTo(EventBinding[] array, int arrayIndex)
			{
				// Same rule: a short array throws IndexOutOfRangeException after the earlier items
				// have been copied.
				for (int i = 0; i < bindings.Count; ++i)
					array[arrayIndex++] = bindings[i];
			}

			int ICollection<EventBinding>.Count { [MethodImpl(MethodImplOptions.NoInlining)] get => this.bindings.Count;}

			bool ICollection<EventBinding>.IsReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get => false;}

			public EventBinding this[int index]
			{
				get
				{
					return this.bindings[index];
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					// Replacing is a removal and an insertion at the same index, so the new
					// binding takes the same path as any added binding.
					this.RemoveAt(index);
					this.AddBinding(value, index);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			void IList.Clear()
			{
				this.Reset();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void Reset()
			{
				// The Destroying handlers are removed before the dictionary is cleared, since its
				// keys are the only record of which components were subscribed.
				foreach (var component in this.boundComponents.Keys)
					component.Destroying -= Component_Destroying;
				this.boundComponents.Clear();
				this.bindings.Clear();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				foreach (var binding in this.bindings)
				{
					binding.Unregister();
					binding.Completed -= this.Binding_Completed;
					binding.Changed -= this.Binding_Changed;
				}
				this.destroying?.Invoke(this.component);
				this.Reset();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void ReplaceWith(EventBinder other)
			{
				// This binder is disposed before it adopts other's bindings. The HandlerComponent
				// setter asserts that a binding is not registered, so other's bindings must be
				// unregistered when this runs.
				this.Dispose();
				foreach (var binding in other.bindings)
				{
					binding.HandlerComponent = component;
					AddBinding(binding);
				}
			}

			public IEnumerable<EventBinding> Bindings { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.bindings; } set { this.bindings = new List<EventBinding>(value); } }

			/// <summary>
			/// The game object of the binder's component.
			/// </summary>
			public GameObject gameObject { get { return this.component?.GameObject; } }

			private Action<Component> destroying;

			/// <summary>
			/// Raised with the binder's component when the binder is disposed.
			/// </summary>
			public event Action<Component> Destroying { add { this.destroying += value; } remove { this.destroying -= value; } }

			public int Count { get { return this.bindings.Count; } }

			public void Add(EventBinding item)
			{
				this.AddBinding(item);
			}

			public void Clear()
			{
				this.Dispose();
			}

			public bool Contains(EventBinding item)
			{
				return this.bindings.Contains(item);
			}

			public int IndexOf(EventBinding item)
			{
				return this.bindings.IndexOf(item);
			}

			public bool Remove(EventBinding item)
			{
				int index = this.bindings.IndexOf(item);
				if (index < 0)
					return false;
				this.RemoveAt(index);
				return true;
			}

			/// <summary>
			/// The binding is unregistered and forgotten, with the handler component's entry.
			/// </summary>
			public void RemoveAt(int index)
			{
				var binding = this.bindings[index];
				binding.Unregister();
				binding.Completed -= this.Binding_Completed;
				binding.Changed -= this.Binding_Changed;
				this.bindings.RemoveAt(index);
				foreach (var entry in this.boundComponents.Where(entry => entry.Value.Remove(binding) && entry.Value.Count == 0).ToList())
				{
					this.boundComponents.Remove(entry.Key);
					entry.Key.Destroying -= Component_Destroying;
				}
			}

			public IEnumerator<EventBinding> GetEnumerator()
			{
				return this.bindings.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.bindings.GetEnumerator();
			}

			int IList.Add(object value)
			{
				this.AddBinding((EventBinding)value);
				return this.bindings.Count - 1;
			}

			bool IList.Contains(object value)
			{
				return this.bindings.Contains(value as EventBinding);
			}

			int IList.IndexOf(object value)
			{
				return this.bindings.IndexOf(value as EventBinding);
			}

			public class EventBinding
			{

				private EventInfo eventInfo;
				private MethodInfo methodInfo;
				private string methodName;
				private Action<EventBinding> completed;
				private Action<EventBinding> changed;

				private string eventName;
				private Component eventComponent;
				private Component handlerComponent;
				private bool registered;

				private Delegate handlerDelegate;
				private List<ParameterBinding> parameters;
				#region Constructors

				[MethodImpl(MethodImplOptions.NoInlining)]
				public EventBinding()
				{
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public EventBinding(string eventName, Component eventComponent, string method, Component handlerComponent, ParameterBinding[] parameters)
				{
					this.eventName = eventName;
					this.eventComponent = eventComponent;
					this.methodName = method;
					this.handlerComponent = handlerComponent;
					this.parameters = parameters != null ? new List<ParameterBinding>(parameters) : new List<ParameterBinding>();
					this.UpdateEvent();
					this.UpdateHandler();
				}

				#endregion

				#region Event

				[TemplateIgnore(true)]
				public Component EventComponent
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						// A registered binding must be unregistered before its event source
						// changes. The event is looked up again only when one was already resolved
						// and the new component is not null. Assigning null leaves eventInfo as it
						// was.
						Ixtarex.Logs.Log.Assert(!this.registered);
						this.eventComponent = value;
						if (eventInfo != null && eventComponent != null)
							UpdateEvent();
					}
				}

				[TemplateIgnore(true)]
				public string Event
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						Ixtarex.Logs.Log.Assert(!this.registered);
						this.eventName = value;
						this.UpdateEvent();
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private void UpdateEvent()
				{
					this.EventInfo = this.eventComponent != null && this.eventName != null ? this.eventComponent.GetType().GetEvent(this.eventName) : null;
					this.OnChanged();
				}

				public EventInfo EventInfo
				{
					get
					{
						return this.eventInfo;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					private set
					{
						this.eventInfo = value;
					}
				}

				#endregion

				public Component HandlerComponent
				{
					get { return this.handlerComponent; }
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						// Same rule as EventComponent: unregister first. The handler is resolved
						// again only once a method name is known.
						Ixtarex.Logs.Log.Assert(!this.registered);
						this.handlerComponent = value;
						if (this.methodName != null)
							UpdateHandler();
					}
				}

				/// <summary>
				/// The game object the binding targets.
				/// </summary>
				public GameObject Target { get; set; }

				[TemplateIgnore(true)]
				public MethodInfo MethodInfo
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						Ixtarex.Logs.Log.Assert(!this.registered);
						this.methodInfo = value;
						this.methodName = value?.Name;
						this.OnChanged();
					}
				}

				public string Method
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						Ixtarex.Logs.Log.Assert(!this.registered);
						this.methodName = value;
						this.UpdateHandler();
					}
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private void UpdateHandler()
				{
					this.methodInfo = this.handlerComponent != null && this.methodName != null
						? this.handlerComponent.GetType().GetMethod(this.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						: null;
					this.OnChanged();
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private void ResetParameters()
				{
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				private void ValidateParameters()
				{
				}

				public event Action<EventBinding> Completed
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					add
					{
						this.completed += value;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					remove
					{
						this.completed -= value;
					}
				}

				public event Action<EventBinding> Changed
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					add
					{
						this.changed += value;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					remove
					{
						this.changed -= value;
					}
				}

				/// <summary>
				/// Both ends are known: the event on its component and the method on its handler.
				/// </summary>
				public bool IsComplete { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.eventComponent != null && this.eventInfo != null && this.handlerComponent != null && this.methodInfo != null; } }

				[MethodImpl(MethodImplOptions.NoInlining)]
				private void CreateDelegate()
				{
					this.HandlerDelegate = Delegate.CreateDelegate(this.eventInfo.EventHandlerType, this.handlerComponent, this.methodInfo, false);
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void Register()
				{
					// A method that doesn't fit the event's handler type is not registered.
					if (this.registered || !this.IsComplete)
						return;
					this.CreateDelegate();
					if (this.handlerDelegate == null)
						return;
					this.eventInfo.AddEventHandler(this.eventComponent, this.handlerDelegate);
					this.registered = true;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void Unregister()
				{
					if (!this.registered)
						return;
					this.eventInfo.RemoveEventHandler(this.eventComponent, this.handlerDelegate);
					this.registered = false;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				public void Update()
				{
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				protected virtual void OnChanged()
				{
					if (this.IsComplete)
						this.completed?.Invoke(this);
					this.changed?.Invoke(this);
				}

				public Delegate HandlerDelegate
				{
					get
					{
						return this.handlerDelegate;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					private set
					{
						this.handlerDelegate = value;
					}
				}

				public List<ParameterBinding> Parameters
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
					}
				}
			}

			public class ParameterBinding
			{
				private object value;
				private int parameterIndex;
				private string path;

				[MethodImpl(MethodImplOptions.NoInlining)]
				public ParameterBinding()
				{
				}

				public object Value
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						// == on object compares references. A newly boxed equal value, such as a
						// second boxed 5, counts as different and is stored.
						if (this.value == value)
							return;
						this.value = value;
					}
				}

				public int ParameterIndex
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						if (this.parameterIndex == value)
							return;
						this.parameterIndex = value;
					}
				}

				public string Path
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						// String == compares contents, so assigning an equal path is skipped.
						if (this.path == value)
							return;
						this.path = value;
					}
				}
			}

		}

		private static class MagicDelegate
		{
			const int MaxParameterCount = 5; // Update this value in case this class is modified.
			private static MethodInfo[] createConvertActions;

			[MethodImpl(MethodImplOptions.NoInlining)]
			static MagicDelegate()
			{
			}

			public struct Binding
			{
				public int ParameterIndex;
				public object Value;
				public PropertyReference Property;
			}
		}

		public class StatusChangedArgs : EventArgs
		{
			private StatusFlags oldFlags;
			private StatusFlags newFlags;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public StatusChangedArgs()
			{
			}

			public StatusFlags OldFlags { [MethodImpl(MethodImplOptions.NoInlining)] set { this.oldFlags = value; } }
			

			public StatusFlags NewFlags { [MethodImpl(MethodImplOptions.NoInlining)] set { this.newFlags = value; } }
			
			public bool EnableChanged { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.WasEnabled != this.IsEnabled; } }

			public bool WasEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get { return (this.oldFlags & StatusFlags.Enabled) != 0; } }

			public bool IsEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get { return (this.newFlags & StatusFlags.Enabled) != 0; } }

			public bool ActiveChanged { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.WasActive != this.IsActive; } }

			public bool WasActive { [MethodImpl(MethodImplOptions.NoInlining)] get { return (this.oldFlags & StatusFlags.Active) != 0; } }

			public bool IsActive { [MethodImpl(MethodImplOptions.NoInlining)] get { return (this.newFlags & StatusFlags.Active) != 0; } }

			public bool CreatedChanged { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.WasCreated != this.IsCreated; } }

			public bool WasCreated { [MethodImpl(MethodImplOptions.NoInlining)] get { return (this.oldFlags & StatusFlags.Created) != 0; } }

			public bool IsCreated { [MethodImpl(MethodImplOptions.NoInlining)] get { return (this.newFlags & StatusFlags.Created) != 0; } }

		}

		/// <summary>
		/// Contains an <see cref="Action{T1, T2}"/> for every <see cref="Component"/> event provided by the Engine.
		/// </summary>
		public static class EventsTable
		{
			/// <summary>
			/// Backs a static event: subscribers stay referenced for the life of the process until
			/// they are removed.
			/// </summary>
			private static Action<Component, ComponentEventType> debugBeforeEvent;

			/// <summary>
			/// Static readonly fields, so they can be assigned only in the static constructor and
			/// are shared by every component.
			/// </summary>
			public static readonly Action<Component> Create;
			public static readonly Action<Component> Start;
			public static readonly Action<Component> PostStart;
			public static readonly Action<Component> Activate;
			public static readonly Action<Component> Deactivate;
			public static readonly Action<Component> Update;
			public static readonly Action<Component> EditorUpdate;
			public static readonly Action<Component> ConstantUpdate;
			public static readonly Action<Component> PhysicsUpdate;
			public static readonly Action<Component> PostUpdate;
			public static readonly Action<Component> BeforeRender;
			public static readonly Action<Component> Render;
			public static readonly Action<Component> PostRender;
			public static readonly Action<Component> BeginRenderLayer;
			public static readonly Action<Component> EndRenderLayer;
			public static readonly Action<Component> Stop;
			public static readonly Action<Component> Destroy;

			[MethodImpl(MethodImplOptions.NoInlining)]
			static EventsTable()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining), DebuggerHidden]
			private static void TryBreakBeforeEvent(Component component, ComponentEventType eventType)
			{
			}

			/// <summary>
			/// Invokes immediately before each event call.
			/// </summary>
			public static event Action<Component, ComponentEventType> DebugBeforeEvent
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				add
				{
					debugBeforeEvent += value;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				remove
				{
					debugBeforeEvent -= value;
				}

			}
		}

		public class ComponentLog
		{
			private object dataRef;
			/// <summary>
			/// A WeakReference does not keep its target alive, so the referenced data may be
			/// collected while this log still exists.
			/// </summary>
			private WeakReference data;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ComponentLog(Component component)
			{
				this.data = new WeakReference(component);
			}

			/// <summary>
			/// Calls to every method marked Conditional("ENABLE_LOGGER") are removed, together with
			/// the evaluation of their arguments, from any calling code compiled without that
			/// symbol.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining), Conditional("ENABLE_LOGGER")]
			public void Assert(bool test, string text = null, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
			{
				if (!test)
					Ixtarex.Logs.Log.Error(this.Category(null), (text ?? "Assertion failed") + " (" + member + ", " + System.IO.Path.GetFileName(file) + ":" + line + ")");
			}

			/// <summary>
			/// The category a message goes under: the one given, else the component's path.
			/// </summary>
			private string Category(string category)
			{
				return category ?? (this.data?.Target as Component)?.Path ?? "Component";
			}

			[MethodImpl(MethodImplOptions.NoInlining), Conditional("ENABLE_LOGGER")]
			public void Debug(string message, string category = null, Exception exception = null, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
			{
				Ixtarex.Logs.Log.Debug(this.Category(category), exception == null ? message : message + ": " + exception);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[Conditional("ENABLE_LOGGER")]
			public void Debug<T>(string message, string category = null, Exception exception = null, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
			{
				Ixtarex.Logs.Log.Debug(this.Category(category), exception == null ? message : message + ": " + exception);
			}

			[MethodImpl(MethodImplOptions.NoInlining), Conditional("ENABLE_LOGGER")]
			public void Server(string message, string category = null, Exception exception = null, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
			{
				Ixtarex.Logs.Log.Info(this.Category(category), exception == null ? message : message + ": " + exception);
			}

			[MethodImpl(MethodImplOptions.NoInlining), Conditional("ENABLE_LOGGER")]
			public void Server<T>(string message, string category = null, Exception exception = null, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
			{
				Ixtarex.Logs.Log.Info(this.Category(category), exception == null ? message : message + ": " + exception);
			}

			[MethodImpl(MethodImplOptions.NoInlining), Conditional("ENABLE_LOGGER")]
			public void Info(string message, string category = null, Exception exception = null, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
			{
				Ixtarex.Logs.Log.Info(this.Category(category), exception == null ? message : message + ": " + exception);
			}

			[MethodImpl(MethodImplOptions.NoInlining), Conditional("ENABLE_LOGGER")]
			public void Info<T>(string message, string category = null, Exception exception = null, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
			{
				Ixtarex.Logs.Log.Info(this.Category(category), exception == null ? message : message + ": " + exception);
			}

			[MethodImpl(MethodImplOptions.NoInlining), Conditional("ENABLE_LOGGER")]
			public void Warning(string message, string category = null, Exception exception = null, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
			{
				Ixtarex.Logs.Log.Warning(this.Category(category), exception == null ? message : message + ": " + exception);
			}

			[MethodImpl(MethodImplOptions.NoInlining), Conditional("ENABLE_LOGGER")]
			public void Warning<T>(string message, string category = null, Exception exception = null, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
			{
				Ixtarex.Logs.Log.Warning(this.Category(category), exception == null ? message : message + ": " + exception);
			}

			[MethodImpl(MethodImplOptions.NoInlining), Conditional("ENABLE_LOGGER")]
			public void Error(string message, string category = null, Exception exception = null, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
			{
				Ixtarex.Logs.Log.Error(this.Category(category), message, exception);
			}

			[MethodImpl(MethodImplOptions.NoInlining), Conditional("ENABLE_LOGGER")]
			public void Error<T>(string message, string category = null, Exception exception = null, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
			{
				Ixtarex.Logs.Log.Error(this.Category(category), message, exception);
			}
		}

		/// <summary>
		/// Backed by a byte with five bits in use. For example, EditorOnly | UpdateOnPause = 1 | 8
		/// = 9.
		/// </summary>
		[Flags]
		public enum FlagsType : byte
		{
			/// <summary>
			/// This <see cref="Component"/> will only be instantiated in the editor mode of the game and not during runtime.
			/// </summary>
			EditorOnly = 1 << 0,

			/// <summary>
			/// This <see cref="Component"/> will not be exported.
			/// </summary>
			CanSave = 1 << 1,

			/// <summary>
			/// This <see cref="Component"/> will updated on load scene
			/// </summary>
			UpdateOnLoad = 1 << 2,

			/// <summary>
			/// This <see cref="Component"/> will updated when game is paused
			/// </summary>
			UpdateOnPause = 1 << 3,

			/// <summary>
			/// This <see cref="Component"/> will have an Underlying Unordered GameObejct
			/// </summary>
			Unordered = 1 << 4,
		}

		/// <summary>
		/// The game object that holds this component.
		/// </summary>
		GameObject IComponent.GetParent() => this.GameObject;

		public delegate void PropertyChangedDelegate(Component sender, string propertyName);

		/// <summary>
		/// Backed by a byte with seven bits in use, Enabled = 1 up to Detached = 64. All of them
		/// set gives 127.
		/// </summary>
		[Flags]
		public enum StatusFlags : byte
		{
			Enabled = 1 << 0,
			Active = 1 << 1,
			Started = 1 << 2,
			PostStarted = 1 << 3,
			Created = 1 << 4,
			Destroyed = 1 << 5,
			Detached = 1 << 6,
		}

		/// <summary>
		/// Writes the value to the component's field of that name (a field that fast access
		/// reaches).
		/// </summary>
		protected void SetFastField(string fieldName, object value)
		{
			this.GetType().GetField(fieldName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.SetValue(this, value);
		}

		/// <summary>
		/// The transform of the component's object.
		/// </summary>
		public Transform CachedTransform { get { return this.Transform; } }

		/// <summary>
		/// The component of the type on this component's object or the nearest of its parents, or null.
		/// </summary>
		public T GetComponentDisc<T>() where T : class
		{
			return this.gameobject?.GetComponentInParent<T>();
		}
	}
}
