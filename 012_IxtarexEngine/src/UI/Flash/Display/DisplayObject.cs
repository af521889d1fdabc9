using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// The base of everything on the display list: a named object with a parent, a place in its
	/// parent's children, a position, a size and visibility, and listeners for events that bubble
	/// from it up through its parents.
	/// </summary>
	public abstract class DisplayObject : EventDispatcher, IFastAccess
	{
		private static int nextId;

		/// <summary>
		/// Set by the container that holds this object: 16384 plus the index for children added in
		/// code, the timeline depth for children placed by a movie.
		/// </summary>
		internal int _depth;
		internal int _index;
		internal int id;
		internal string name;
		internal bool matrixDirty;
		internal DisplayObjectFlags flags;

		private DisplayObjectContainer parent;
		private Stage _stage;
		private bool _visible = true;
		private float _x;
		private float _y;
		protected internal float width;
		protected internal float height;
		protected internal float scaleX = 1;
		protected internal float scaleY = 1;
		private float _alpha = 1;
		private bool needsAdvance;
		private Dictionary<string, List<Delegate>> listeners;

		public static readonly DisplayGlobal Global = new DisplayGlobal();

		public event EventHandler AddedToStage;
		public event EventHandler RemovedFromStage;

		protected DisplayObject()
		{
			id = ++nextId;
		}

		public string Name { get { return name; } set { name = value; } }

		public DisplayObjectContainer Parent { get { return parent; } internal set { isRemoved = value == null && (parent != null || isRemoved); parent = value; } }

		/// <summary>
		/// The stage this object is shown on, or null while it is off the display list.
		/// </summary>
		public Stage Stage { get { return _stage; } }

		public Stage stage { get { return Stage; } }

		public int Index { get { return _index; } }

		public int Depth { get { return _depth; } }

		public int OriginalDepth { get { return _depth; } }

		public bool Visible { get { return _visible; } set { _visible = value; } }

		public bool visible { get { return Visible; } set { Visible = value; } }

		public float X { get { return _x; } set { _x = value; matrixDirty = true; } }

		public float Y { get { return _y; } set { _y = value; matrixDirty = true; } }

		public float x { get { return X; } set { X = value; } }

		public float y { get { return Y; } set { Y = value; } }

		public float ScaleX { get { return scaleX; } set { scaleX = value; matrixDirty = true; } }

		public float ScaleY { get { return scaleY; } set { scaleY = value; matrixDirty = true; } }

		public float Alpha { get { return _alpha; } set { _alpha = value; } }

		public float alpha { get { return Alpha; } set { Alpha = value; } }

		/// <summary>
		/// The size on the parent, scale included.
		/// </summary>
		public virtual float Width { get { return width * scaleX; } set { width = scaleX != 0 ? value / scaleX : value; } }

		public virtual float Height { get { return height * scaleY; } set { height = scaleY != 0 ? value / scaleY : value; } }

		public Geom.Matrix Matrix { get; set; }

		public ColorTransform ColorTransform { get; set; }

		public float Ratio { get; set; }

		public BlendMode BlendMode { get; set; }

		public int ClipDepth { get; set; }

		public DisplayObject Mask { get; set; }

		public Filters.Filter[] filters { get; set; }

		internal void SetMatrix(Geom.Matrix matrix)
		{
			Matrix = matrix;
			matrixDirty = true;
		}

		internal void SetColorTransform(ColorTransform colorTransform)
		{
			ColorTransform = colorTransform;
		}

		internal void SetFilters(Filters.Filter[] filters)
		{
			this.filters = filters;
		}

		/// <summary>
		/// While true and on a stage, the stage steps this object's animations each advance.
		/// </summary>
		public bool NeedsAdvance
		{
			get { return needsAdvance; }
			set
			{
				if (needsAdvance == value)
					return;
				needsAdvance = value;
				if (_stage != null)
					_stage.OnDisplayObjectAdvancingStatusChanged(this, value);
			}
		}

		#region Display list
		/// <summary>
		/// Joins or leaves a stage; the events fire only when the stage changes.
		/// </summary>
		internal virtual void SetStage(Stage value)
		{
			if (_stage == value)
				return;

			var old = _stage;
			if (old != null)
			{
				if (needsAdvance)
					old.OnDisplayObjectAdvancingStatusChanged(this, false);
				old.OnHierarchyChanged(this, false);
			}
			_stage = value;
			if (value != null)
			{
				if (needsAdvance)
					value.OnDisplayObjectAdvancingStatusChanged(this, true);
				value.OnHierarchyChanged(this, true);
				AddedToStage?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				IsRemoving = true;
				try
				{
					RemovedFromStage?.Invoke(this, EventArgs.Empty);
				}
				finally
				{
					IsRemoving = false;
				}
			}
		}

		/// <summary>
		/// Steps this object's timeline; the stage calls it for objects that need advancing.
		/// </summary>
		public virtual void Advance(ref TimeSpan dt)
		{
		}

		internal void ExecuteAnimations(ref TimeSpan dt, bool resync)
		{
			Advance(ref dt);
			enterFrame?.Invoke(this, EventArgs.Empty);
		}

		private EventHandler enterFrame;

		/// <summary>
		/// Raised on each frame of the stage while this object is on it, after its timeline has
		/// stepped. A handler makes the stage advance this object.
		/// </summary>
		public event EventHandler EnterFrame
		{
			add
			{
				enterFrame += value;
				NeedsAdvance = true;
			}
			remove
			{
				enterFrame -= value;
			}
		}

		internal virtual void UpdateWorldMatrices()
		{
		}

		internal virtual void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
		}

		/// <summary>
		/// Draws this object; one that holds filters is drawn inside them: the native player takes
		/// its bounds on the stage, each filter's record (its id, then its values), then the drawing.
		/// </summary>
		internal unsafe void DisplayWithFilters(IntPtr renderHandler, DisplayParams displayParams)
		{
			var engine = FlashEngine.Instance;
			if (filters == null || filters.Length == 0 || engine == null)
			{
				DoDisplay(renderHandler, displayParams);
				return;
			}
			var global = GlobalMatrix;
			engine.BeginFilter(renderHandler, global.tx, global.ty, Width, Height);
			foreach (var filter in filters)
			{
				fixed (byte* record = filter.ToByteArray())
					engine.AddFilter(renderHandler, (IntPtr)(record + 1), (IntPtr)record, (int)filter.ID);
			}
			DoDisplay(renderHandler, displayParams);
			engine.EndFilter(renderHandler, global.tx, global.ty, Width, Height);
		}

		internal virtual void DoHitShape(IntPtr renderHandler, DisplayParams displayParams)
		{
		}

		/// <summary>
		/// Lays out again the text this object shows, after the font scale or the language changed;
		/// text fields do.
		/// </summary>
		internal virtual void RecreateText()
		{
		}
		#endregion

		#region Coordinates and hit tests
		/// <summary>
		/// Maps a point of the stage into this object's space, through the positions and scales of
		/// this object and its parents.
		/// </summary>
		public Vector2 GlobalToLocal(Vector2 global)
		{
			var local = parent != null ? parent.GlobalToLocal(global) : global;
			return new Vector2((local.x - _x) / (scaleX != 0 ? scaleX : 1), (local.y - _y) / (scaleY != 0 ? scaleY : 1));
		}

		public Point GlobalToLocal(Point global)
		{
			var local = GlobalToLocal(new Vector2(global.x, global.y));
			return new Point(local.x, local.y);
		}

		/// <summary>
		/// This object's placement on the stage: its parents' scales and positions with its own.
		/// </summary>
		public Geom.Matrix GlobalMatrix
		{
			get
			{
				var origin = LocalToGlobal(Vector2.Zero);
				float sx = scaleX, sy = scaleY;
				for (var p = parent; p != null; p = p.parent)
				{
					sx *= p.scaleX;
					sy *= p.scaleY;
				}
				return Geom.Matrix.ScaleRotationTranslationMatrix(new Vector3(sx, sy, 1), new Vector3(0, 0, 0), new Vector3(origin.x, origin.y, 0));
			}
		}

		public Vector2 LocalToGlobal(Vector2 local)
		{
			var inParent = new Vector2(_x + local.x * scaleX, _y + local.y * scaleY);
			return parent != null ? parent.LocalToGlobal(inParent) : inParent;
		}

		/// <summary>
		/// Raised on this object and each of its parents when its bounds change.
		/// </summary>
		public event EventHandler CacheInvalidated;

		internal void NotifyParentBoundChanged()
		{
			for (DisplayObject o = this; o != null; o = o.parent)
				o.CacheInvalidated?.Invoke(o, EventArgs.Empty);
		}

		/// <summary>
		/// This object's bounds in the space of targetCoordinateSpace (the stage when null).
		/// </summary>
		public Rectangle GetBounds(DisplayObject targetCoordinateSpace, bool includeStrokes = false)
		{
			var a = LocalToGlobal(Vector2.Zero);
			var b = LocalToGlobal(new Vector2(width, height));
			if (targetCoordinateSpace != null)
			{
				a = targetCoordinateSpace.GlobalToLocal(a);
				b = targetCoordinateSpace.GlobalToLocal(b);
			}
			float left = Math.Min(a.x, b.x), top = Math.Min(a.y, b.y);
			return new Rectangle(left, top, Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
		}

		/// <summary>
		/// Whether a point in this object's own space falls inside its bounds.
		/// </summary>
		protected virtual bool HitTestLocal(float localX, float localY)
		{
			return localX >= 0 && localY >= 0 && localX < width && localY < height;
		}

		/// <summary>
		/// The topmost visible interactive object under a point of the stage: children are tried from
		/// the last drawn down, then this object itself; objects with touches disabled are passed
		/// through. Null when nothing is hit.
		/// </summary>
		public virtual InteractiveObject HitTestPoint(float stageX, float stageY)
		{
			if (!_visible)
				return null;

			var container = this as DisplayObjectContainer;
			if (container != null && container.NumChildren > 0)
			{
				var children = container.Children;
				for (int i = children.Length - 1; i >= 0; i--)
				{
					var hit = children[i].HitTestPoint(stageX, stageY);
					if (hit != null)
					{
						if (container.mouseChildren)
							return hit;
						if (container.mouseEnabled)
							return container;
					}
				}
			}

			var local = GlobalToLocal(new Vector2(stageX, stageY));
			if (this is InteractiveObject interactive && interactive.mouseEnabled && HitTestLocal(local.x, local.y))
				return interactive;
			return null;
		}
		#endregion

		#region Events
		public void AddEventListener(string type, EventHandler handler)
		{
			AddListener(type, handler);
		}

		public void AddEventListener(string type, TouchEventHandler handler)
		{
			AddListener(type, handler);
		}

		public void AddEventListener<T>(string type, EventHandler<T> handler)
		{
			AddListener(type, handler);
		}

		/// <summary>
		/// A listener told only which object the event reached.
		/// </summary>
		public void AddEventListener(string type, Action<DisplayObject> handler)
		{
			AddListener(type, handler);
		}

		public void RemoveEventListener(string type, EventHandler handler)
		{
			RemoveListener(type, handler);
		}

		public void RemoveEventListener(string type, TouchEventHandler handler)
		{
			RemoveListener(type, handler);
		}

		public void RemoveEventListener<T>(string type, EventHandler<T> handler)
		{
			RemoveListener(type, handler);
		}

		/// <summary>
		/// Drops every listener of the type whose handler takes T.
		/// </summary>
		public void RemoveEventHandlers<T>(string type)
		{
			if (listeners != null && listeners.TryGetValue(type, out var list))
				list.RemoveAll(handler => handler is EventHandler<T> || (typeof(T) == typeof(TouchEventArgs) && handler is TouchEventHandler));
		}

		private void AddListener(string type, Delegate handler)
		{
			if (listeners == null)
				listeners = new Dictionary<string, List<Delegate>>();
			if (!listeners.TryGetValue(type, out var list))
				listeners[type] = list = new List<Delegate>();
			list.Add(handler);
		}

		private void RemoveListener(string type, Delegate handler)
		{
			if (listeners != null && listeners.TryGetValue(type, out var list))
				list.Remove(handler);
		}

		/// <summary>
		/// Delivers the event to this object's listeners of the type, then, when it bubbles, to each
		/// parent's in turn, until a listener stops its propagation. Returns whether it went all the
		/// way up unstopped.
		/// </summary>
		public bool DispatchEvent(string type, Event e)
		{
			if (e.Target == null)
				e.Target = this;

			for (DisplayObject current = this; current != null; current = e.Bubbles ? current.parent : null)
			{
				e.CurrentTarget = current;
				e.Phase = current == this ? EventPhase.AT_TARGET : EventPhase.BUBBLING_PHASE;
				if (e is TouchEventArgs touch)
					touch.LocalPosition = current.GlobalToLocal(touch.GlobalPosition);

				current.InvokeListeners(type, e);
				if (e.Consumed)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Delivers an event made with its type, as ActionScript dispatches them.
		/// </summary>
		public bool DispatchEvent(Event e)
		{
			return DispatchEvent(e.Type, e);
		}

		public bool dispatchEvent(Event e)
		{
			return DispatchEvent(e);
		}

		private void InvokeListeners(string type, Event e)
		{
			if (listeners == null || !listeners.TryGetValue(type, out var list))
				return;

			// A copy, so listeners may remove themselves while the event is delivered.
			foreach (var handler in list.ToArray())
			{
				if (handler is TouchEventHandler touchHandler)
					touchHandler(this, (TouchEventArgs)e);
				else if (handler is EventHandler plain)
					plain(this, EventArgs.Empty);
				else if (handler is Action<DisplayObject> told)
					told(this);
				else
					handler.DynamicInvoke(this, e);
			}
		}
		#endregion

		/// <summary>
		/// Leaves the parent and drops every listener.
		/// </summary>
		public override void Dispose()
		{
			if (parent != null)
				parent.RemoveChild(this);
			listeners = null;
			IsDisposed = true;
			AddedToStage = null;
			RemovedFromStage = null;
			enterFrame = null;
			base.Dispose();
		}

		#region Drawing
		/// <summary>
		/// Where this object was last drawn on the screen, or null before it is drawn.
		/// </summary>
		internal DisplayParams? Display { get; private set; }

		internal void UpdateRenderCoords(DisplayParams displayParams)
		{
			Display = displayParams;
		}

		/// <summary>
		/// The image this object shows, when it is a bitmap.
		/// </summary>
		public BitmapData BitmapData { get { return (this as Bitmap)?.BitmapData; } }

		/// <summary>
		/// The render handler this object is drawn with: its stage's display context, or none while
		/// it is off the display list.
		/// </summary>
		internal IntPtr GetRenderHandler()
		{
			return _stage?.Component != null ? _stage.Component.DisplayContext : IntPtr.Zero;
		}

		/// <summary>
		/// What has to be prepared again before this object is drawn next.
		/// </summary>
		internal RenderInvalidationState renderInvalidation;

		internal void Invalidate(RenderInvalidationState state)
		{
			renderInvalidation |= state;
		}

		/// <summary>
		/// The scale-9 grid this object is stretched by, and the bitmap it is cut from when it has
		/// its own.
		/// </summary>
		internal Scale9Data internalScale9Data;

		internal class Scale9Data
		{
			internal Rectangle Grid;
			internal BitmapData BitmapData;
		}

		public bool IsDisposed { get; private set; }
		#endregion

		#region Movie clip fields
		/// <summary>
		/// The types of the movie clip fields that a movie sets by name (_focusrect, softkeys).
		/// </summary>
		public static class MovieClipField
		{
			public enum Focusrect
			{
				Default,
				Hide,
				Show,
			}

			public struct Softkeys
			{
				public string Label;
			}
		}

		public string TargetPath { get; private set; }

		public string RootName { get; private set; }

		public MovieClipField.Focusrect FocusRect { get; private set; }

		public MovieClipField.Softkeys[] SoftKeys { get; private set; }

		protected void ApplyFilters(Filters.Filter[] value)
		{
			SetFilters(value);
		}

		protected void ApplyTargetPath(string value)
		{
			TargetPath = value;
		}

		protected void ApplyRoot(string value)
		{
			RootName = value;
		}

		protected void ApplyFocusrect(MovieClipField.Focusrect value)
		{
			FocusRect = value;
		}

		protected void ApplyScale9Grid(Rectangle value)
		{
			if (internalScale9Data == null)
				internalScale9Data = new Scale9Data();
			internalScale9Data.Grid = value;
			Invalidate(RenderInvalidationState.Scale9);
		}

		protected void ApplySoftkeys(MovieClipField.Softkeys[] value)
		{
			SoftKeys = value;
		}
		#endregion

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			FastAccess.SetFastValue<DisplayObject>(null, this, token, level, value);
		}
	
		#region Native handler (text fields)
		/// <summary>
		/// Called with the render handler before a native child is drawn, when set.
		/// </summary>
		public delegate void SetRenderHandlerFunc(IntPtr renderHandler);

		internal static SetRenderHandlerFunc rndHandlerFunc;

		/// <summary>
		/// The native object that draws this one (a native text field's handle), or zero.
		/// </summary>
		public IntPtr Handler { get; protected internal set; }

		/// <summary>
		/// Children this object draws itself; the display list does not walk them.
		/// </summary>
		internal List<DisplayObject> rawChildren;

		/// <summary>
		/// Takes the native object's handle as this object's handler, under the kind, name and
		/// linked class that the movie gives.
		/// </summary>
		protected void CreateHandler(IntPtr nativeHandler, string kind, string name, string className, DisplayObject owner)
		{
			Handler = nativeHandler;
			if (name != null)
				this.name = name;
		}

		/// <summary>
		/// Adds a child that this object draws itself, in front of BEFORE or last.
		/// </summary>
		protected void AddChildRaw(DisplayObject child, DisplayObject before)
		{
			if (rawChildren == null)
				rawChildren = new List<DisplayObject>();
			int index = before != null ? rawChildren.IndexOf(before) : -1;
			rawChildren.Insert(index >= 0 ? index : rawChildren.Count, child);
		}

		public float SX { get { return scaleX; } set { ScaleX = value; } }

		public float SY { get { return scaleY; } set { ScaleY = value; } }

		public virtual Filters.Filter[] Filters { get { return filters; } set { filters = value; } }

		/// <summary>
		/// Called when an object this one uses (a style sheet) has changed inside.
		/// </summary>
		public virtual void InnerPropertyChanged(object innerObject)
		{
		}

		/// <summary>
		/// Whether the program runs on that kind of device.
		/// </summary>
		public bool PlatformEquals(Platform platform)
		{
			iOS device = WgodConfig.RunningPlatform;
			if (device == iOS.IPAD)
				return platform == Platform.IPAD;
			if (device == iOS.IPHONE)
				return platform == Platform.IPHONE;
			return platform == (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android ? Platform.ANDROID : Platform.OTHER);
		}
		#endregion

		#region Removal and rasterizing
		private bool isRemoved;
		private bool rasterize;

		/// <summary>
		/// True once this object has been taken off its parent (or disposed), until it is added again.
		/// </summary>
		public bool IsRemoved { get { return isRemoved || IsDisposed; } }

		/// <summary>
		/// True while this object is leaving the stage, as its RemovedFromStage handlers run.
		/// </summary>
		public bool IsRemoving { get; private set; }

		/// <summary>
		/// Whether this object is drawn as one cached bitmap; each assignment invalidates the cache,
		/// so that it is drawn again from its children.
		/// </summary>
		public bool Rasterize
		{
			get { return rasterize; }
			set
			{
				rasterize = value;
				CacheInvalidated?.Invoke(this, EventArgs.Empty);
			}
		}
		#endregion

		/// <summary>
		/// The keyframe of its parent's timeline at which a movie placed this object; 0 for an
		/// object added in code.
		/// </summary>
		public int LocalKeyframeIndex { get; internal set; }

		/// <summary>
		/// Takes the object out of its parent's display list; does nothing when it has no parent.
		/// </summary>
		public void RemoveFromParent()
		{
			Parent?.RemoveChild(this);
		}

		private Animation.Tweener tweener;

		/// <summary>
		/// Plays tweens of this object from TweenProperties, and removes them.
		/// </summary>
		public Animation.Tweener Tweener { get { return tweener ?? (tweener = new Animation.Tweener(this)); } }

		/// <summary>
		/// Any object the code keeps with this one.
		/// </summary>
		public object Tag { get; set; }

		/// <summary>
		/// The name of this object's class (MovieClip, DisplayObjectContainer, ...).
		/// </summary>
		public string ClassName { get { return GetType().Name; } }

		public void SetLocalPosition(float x, float y)
		{
			X = x;
			Y = y;
		}

		/// <summary>
		/// Drops the listeners of every event type added through AddEventListener.
		/// </summary>
		public void RemoveAllEventListeners()
		{
			listeners?.Clear();
		}
	}
}
