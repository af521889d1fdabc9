/*
 * Keeps an ordered list of child display objects in which list position is drawing order. Each
 * child's _index mirrors its position, and _depth is ADJUST_DEPTH_VALUE plus that position for
 * children placed by index, or a timeline depth for children placed by depth. Adding a child first
 * detaches it from any previous parent, then sets Parent and Stage and raises ChildAdded. Removing
 * a child clears Parent and Stage, raises ChildRemoved while the child is still listed, and then
 * renumbers the rest. The protected depth-keyed methods place, move, replace and remove timeline
 * objects. SetStage pushes the stage down through every nested container, and the lowercase
 * methods forward to the PascalCase ones.
 */
using Ixtarex.Aspects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// This class cannot be instantiated if it is abstrat, so instead it will be used as a placeholder
	/// for root object
	/// N.B: Not the same with DisplayObjectContainer class in AS3
	/// </summary>
	public class DisplayObjectContainer : InteractiveObject, IFastAccess
	{
		/// <summary>
		/// The sender is the container raising the event, and the args carry the event kind and the
		/// object concerned.
		/// </summary>
		public delegate void DisplayListEventHandler(DisplayObjectContainer sender, DisplayListEventArgs eventArgs);

		private bool _mouseChildren = true;
		private DisplayListEventHandler _childAdded;
		private DisplayListEventHandler _childRemoved;

		/// <summary>
		/// Base added to a list position to form _depth: a child appended as third gets 16384 + 2 =
		/// 16386.
		/// </summary>
		private const int ADJUST_DEPTH_VALUE = 16384;

		/// <summary>
		/// While false, a touch on a child hits this container in the child's place.
		/// </summary>
		[Category("Input")]
		public bool MouseChildren { set { _mouseChildren = value; } }

		internal bool mouseChildren => _mouseChildren;

		// close as possible to the as3 interface 
		private List<DisplayObject> children = null;

		/// <summary>
		/// Reports 0 while the list has never been created, so callers need no null check.
		/// </summary>
		public int NumChildren { get { return this.children != null ? children.Count : 0; } }

		public int numChildren { get { return NumChildren; } }

		/// <summary>
		/// Returns a fresh array each call, so changing it does not touch the container. It is
		/// null, not empty, before the first add.
		/// </summary>
		public DisplayObject[] Children { get { return this.children != null ? children.ToArray() : null; } }

		/// <summary>
		/// The children themselves, in drawing order, for the subclasses that walk them.
		/// </summary>
		protected List<DisplayObject> displayList { get { return this.children ?? (this.children = new List<DisplayObject>()); } }


		public event DisplayListEventHandler ChildAdded
		{
			add
			{
				_childAdded += value;
			}
			remove
			{
				_childAdded -= value;
			}
		}

		public event DisplayListEventHandler ChildRemoved
		{
			add
			{
				_childRemoved += value;
			}
			remove
			{
				_childRemoved -= value;
			}
		}

		public DisplayObjectContainer()
		{

		}

		/// <summary>
		/// Appends on top. With two children the new one gets _index 2 and _depth 16386. A child
		/// already held here is first removed and renumbered, so re-adding it moves it to the top.
		/// </summary>
		public void AddChild(DisplayObject child)
		{
			if (child != null)
			{
				if (child.Parent != null)
				{
					child.Parent.RemoveChild(child);
				}
				if (this.children == null)
				{
					this.children = new List<DisplayObject>();
				}
				// adjust depth
				child._depth = ADJUST_DEPTH_VALUE + this.children.Count;
				child._index = this.children.Count;
				this.children.Add(child);
				child.Parent = this;
				// The child takes this container's Stage, which is null while the container is off
				// stage.
				child.SetStage(this.Stage);
				if (_childAdded != null)
				{
					_childAdded(this, new DisplayListEventArgs(DisplayListEvents.Added, child));
				}
			}
		}

		/// <summary>
		/// The index is passed through Utilities.Restrict against 0 and Count before insertion. The
		/// loop below renumbers only _index of later children; their _depth keeps its old value
		/// until UpdateIndexes runs.
		/// </summary>
		public void AddChildAt(DisplayObject child, int index)
		{
			if (child != null)
			{
				if (child.Parent != null)
				{
					child.Parent.RemoveChild(child);
				}

				if (this.children == null)
				{
					this.children = new List<DisplayObject>();
				}

				// adjust index
				index = Utilities.Restrict(index, 0, this.children.Count);
				child._depth = ADJUST_DEPTH_VALUE + index;
				child._index = index;
				this.children.Insert(index, child);
				for (int later = index + 1; later < this.children.Count; later++)
					this.children[later]._index = later;
				child.Parent = this;
				child.SetStage(this.Stage);

				if (_childAdded != null)
				{
					_childAdded(this, new DisplayListEventArgs(DisplayListEvents.Added, child));
				}
			}
		}

		/// <summary>
		/// Adds a child at a timeline depth: it is drawn above the children of lower depths and
		/// keeps the depth it was placed at.
		/// </summary>
		public void AddChild(DisplayObject child, int depth)
		{
			if (child == null)
				return;
			if (child.Parent != null)
				child.Parent.RemoveChild(child);
			// The scan stops at the first child whose OriginalDepth is not below depth. With
			// depths 1, 5, 9 and depth 5 it gives index 1, so the new child goes before the
			// existing depth-5 child. The detach above runs first, so the scan never counts the
			// child itself.
			int index = 0;
			if (this.children != null)
			{
				while (index < this.children.Count && this.children[index].OriginalDepth < depth)
					index++;
			}
			AddChildAt(child, index);
			// Overwrites the 16384-based _depth that AddChildAt just set.
			child._depth = depth;
		}

		/// <summary>
		/// Removes the child at the index and, when dispose is set, releases it.
		/// </summary>
		public void RemoveChildAt(int index, bool dispose)
		{
			// GetChildAt throws for a bad index before anything is removed.
			DisplayObject child = GetChildAt(index);
			RemoveChildAt(index);
			if (dispose && child != null)
				child.Dispose();
		}

		public void RemoveChild(DisplayObject child)
		{
			if (child != null && this.children != null)
			{
				// Nothing happens when the child belongs to another container.
				if (child != null && child.Parent == this)
				{
					child.Parent = null;
					child.SetStage(null);

					// Handlers see the child already detached, with Parent null, but still in the
					// list.
					if (_childRemoved != null)
					{
						_childRemoved(this, new DisplayListEventArgs(DisplayListEvents.Removed, child));
					}

					this.children.Remove(child);
					// update indexes
					UpdateIndexes();
				}
			}
		}

		public void RemoveChildAt(int index)
		{
			// A bad index is ignored here, while GetChildAt throws for one.
			if (this.children != null && index >= 0 && index < this.children.Count)
			{
				DisplayObject child = children[index];
				child.Parent = null;
				child.SetStage(null);

				if (_childRemoved != null)
				{
					_childRemoved(this, new DisplayListEventArgs(DisplayListEvents.Removed, child));
				}

				this.children.RemoveAt(index);
				// update indexes
				UpdateIndexes();
			}
		}

		public void RemoveAllChildren()
		{
			if (this.children != null)
			{
				// A snapshot is needed because RemoveChild shrinks the list, and enumerating the
				// live list would throw.
				var childrenCopy = new List<DisplayObject>(this.children);
				foreach (DisplayObject child in childrenCopy)
				{
					RemoveChild(child);
				}
			}
		}

		/// <summary>
		/// The child with the name, or null. A dotted name walks down the children: "hud.btnStart"
		/// is btnStart inside the child named hud.
		/// </summary>
		public DisplayObject GetChildByName(string name)
		{
			if (this.children == null || name == null)
			{
				return null;
			}

			int dot = name.IndexOf('.');
			string first = dot < 0 ? name : name.Substring(0, dot);
			foreach (DisplayObject child in this.children)
			{
				// A match that is not a container while more of the dotted path remains does not
				// end the search; later siblings with the same name are still tried.
				if (child.Name == first)
				{
					if (dot < 0)
					{
						return child;
					}
					var container = child as DisplayObjectContainer;
					if (container != null)
					{
						return container.GetChildByName(name.Substring(dot + 1));
					}
				}
			}
			return null;
		}

		public T GetChildByName<T>(string name) where T : DisplayObject
		{
			return GetChildByName(name) as T;
		}

		public DisplayObject getChildByName(string name)
		{
			return GetChildByName(name);
		}

		/// <summary>
		/// The child with the name, as ActionScript reads a clip's children by name (clip["name"]).
		/// </summary>
		public DisplayObject this[string name]
		{
			get { return GetChildByName(name); }
		}

		public T getChildByName<T>(string name) where T : DisplayObject
		{
			return GetChildByName<T>(name);
		}

		/// <summary>
		/// An index outside the children throws.
		/// </summary>
		public DisplayObject GetChildAt(int index)
		{
			if (this.children == null || index < 0 || index >= this.children.Count)
			{
				throw new ArgumentOutOfRangeException(nameof(index));
			}
			return this.children[index];
		}

		public DisplayObject getChildAt(int index)
		{
			return GetChildAt(index);
		}

		/// <summary>
		/// -1 for an object this container does not hold.
		/// </summary>
		public int GetChildIndex(DisplayObject child)
		{
			// Reads the child's stored Index instead of searching the list.
			return child != null && child.Parent == this ? child.Index : -1;
		}

		/// <summary>
		/// The child placed at the depth, or null.
		/// </summary>
		public DisplayObject GetChildAtDepth(int depth)
		{
			// When several children share a depth, the one lowest in drawing order is returned.
			return this.children != null ? this.children.Find(child => child.OriginalDepth == depth) : null;
		}

		public void addChild(DisplayObject child)
		{
			AddChild(child);
		}

		public void addChildAt(DisplayObject child, int index)
		{
			AddChildAt(child, index);
		}

		public void removeChild(DisplayObject child)
		{
			RemoveChild(child);
		}

		/// <summary>
		/// Swaps the two entries instead of shifting: with A, B, C, SetChildIndex(A, 2) gives C, B,
		/// A. Both moved children get 16384-based _depth. A null child is ignored, and a child of
		/// another container or an out-of-range index throws.
		/// </summary>
		public void SetChildIndex(DisplayObject child, int index)
		{
			if (child != null)
			{
				if (child.Parent == this && children != null)
				{
					if (index < 0 || index >= children.Count)
					{
						throw new Exception("Missing index!");
					}
					else
					{
						var currentIndex = child.Index;
						var currentChild = children[index];

						// update positions
						children[currentIndex] = children[index];
						currentChild._depth = ADJUST_DEPTH_VALUE + currentIndex;
						currentChild._index = currentIndex;
						children[index] = child;
						child._depth = ADJUST_DEPTH_VALUE + index;
						child._index = index;
					}
				}
				else
				{
					throw new Exception("Invalid child/parent relation");
				}
			}
		}

		/// <summary>
		/// Rewrites _index and _depth for every child, so any timeline depth set by AddChild(child,
		/// depth) or AddDisplayObject is lost after a removal or sort.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void UpdateIndexes()
		{
			if (this.children != null)
			{
				for (int index = 0; index < this.children.Count; index++)
				{
					var child = this.children[index];
					child._depth = ADJUST_DEPTH_VALUE + index; ;
					child._index = index;
				}
			}
		}

		public void SortChildren(IComparer<DisplayObject> func)
		{
			if (children != null)
			{
				children.Sort(func);
				UpdateIndexes();
			}
		}

		/// <summary>
		/// With replace set, the call goes through ReplaceDisplayObject, which comes back here with
		/// replace false. Otherwise a null matrix or colour transform and a negative ratio leave
		/// the child's values as they are, while blend mode and clip depth are always set.
		/// </summary>
		protected void AddDisplayObject(DisplayObject child, int depth, bool replace, Ixtarex.Engine.UI.Flash.Geom.Matrix? matrix, Ixtarex.Engine.UI.Flash.Geom.ColorTransform? cxform, BlendMode blendMode, float ratio, int clipDepth)
		{
			if (replace)
			{
				ReplaceDisplayObject(child, depth, matrix, cxform, blendMode, ratio, clipDepth);
				return;
			}

			child._depth = depth;

			// apply transformations
			if (matrix != null)
			{
				child.Matrix = matrix.Value;
				// Marks the matrix so that it is recomputed.
				child.matrixDirty = true;
			}
			if (cxform != null)
			{
				child.ColorTransform = cxform.Value;
			}

			if (ratio >= 0)
			{
				child.Ratio = ratio;
			}

			child.BlendMode = blendMode;

			child.ClipDepth = clipDepth;

			if (this.children == null)
			{
				this.children = new List<DisplayObject>();
			}

			// Finds the slot by OriginalDepth. For depths 1, 3, 7: new depth 5 stops at index 2,
			// and new depth 3 removes and disposes the depth-3 child, then takes index 1.
			int index = 0;
			while (index < this.children.Count)
			{
				DisplayObject o = children[index];
				if (o.OriginalDepth > depth)
				{
					break;
				}
				if (o.OriginalDepth == depth)
				{
					if (o.id == child.id)
					{
						// The occupant is removed directly, without RemoveChild, so no
						// ChildRemoved event fires for it.
						children.RemoveAt(index);
						o.Dispose();
						break;
					}
					children.RemoveAt(index);
					o.Dispose();
					break;
				}
				index++;
			}

			// adjust index
			index = Utilities.Restrict(index, 0, this.children.Count);
			child._index = index; // do not use 16384 + index;
			this.children.Insert(index, child);
			for (int later = index + 1; later < this.children.Count; later++)
				this.children[later]._index = later;

			child.Parent = this;
			child.SetStage(this.Stage);

			if (_childAdded != null)
			{
				_childAdded(this, new DisplayListEventArgs(DisplayListEvents.Added, child));
			}

		}

		/// <summary>
		/// Updates every child at the depth in place, without reordering. Blend mode is left
		/// unchanged, and clip depth is always overwritten.
		/// </summary>
		protected void MoveDisplayObject(int depth, Ixtarex.Engine.UI.Flash.Geom.Matrix? matrix, Ixtarex.Engine.UI.Flash.Geom.ColorTransform? cxform, float ratio, int clipDepth)
		{
			if (children == null)
			{
				return;
			}

			foreach (DisplayObject child in this.children)
			{
				if (child.OriginalDepth == depth)
				{
					if (matrix != null)
					{
						child.Matrix = matrix.Value;
						child.matrixDirty = true;
					}
					if (cxform != null)
					{
						child.ColorTransform = cxform.Value;
					}
					if (ratio >= 0)
					{
						child.Ratio = ratio;
					}

					child.ClipDepth = clipDepth;
				}
			}
		}

		protected void ReplaceDisplayObject(DisplayObject child, int depth, Ixtarex.Engine.UI.Flash.Geom.Matrix? matrix, Ixtarex.Engine.UI.Flash.Geom.ColorTransform? cxform, BlendMode blendMode, float ratio, int clipDepth)
		{
			// Removes only a child that matches both depth and id. A different-id occupant is then
			// displaced by AddDisplayObject's same-depth branch.
			RemoveDisplayObject(depth, child.id);

			AddDisplayObject(child, depth, false, matrix, cxform, blendMode, ratio, clipDepth);

		}

		protected void RemoveDisplayObject(DisplayObject child)
		{
			if (children == null)
			{
				return;
			}

			RemoveChild(child);
		}

		protected void RemoveDisplayObject(int depth, int id)
		{
			if (children == null)
			{
				return;
			}

			int index = 0;
			foreach (DisplayObject child in children)
			{
				if (child.OriginalDepth == depth && child.id == id)
				{
					// Only the first match is removed, and resetField is true only when that match
					// sits at index 0.
					RemoveDisplayObjectAtIndex(index, index == 0);
					return;
				}

				index++;
			}
		}

		/// <summary>
		/// The index is not checked here; a bad index throws from the list indexer. When resetField
		/// is set, the child gets 16384-based values before removal, and it is disposed after
		/// RemoveChildAt has renumbered the rest.
		/// </summary>
		protected void RemoveDisplayObjectAtIndex(int index, bool resetField = false)
		{
			if (children == null)
			{
				return;
			}

			DisplayObject child = children[index];
			if (resetField)
			{
				child._depth = ADJUST_DEPTH_VALUE + index;
				child._index = index;
			}

			RemoveChildAt(index);
			child.Dispose();
		}

		internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
			// The clip rectangle uses the translation of GlobalMatrix and Width and Height
			// truncated to int.
			Render.SetClipRect((int)GlobalMatrix.tx, (int)GlobalMatrix.ty, (int)Width, (int)Height, renderHandler);

			base.DoDisplay(renderHandler, displayParams);
		}

		internal override void UpdateWorldMatrices()
		{
			if (this.children != null)
			{
				var nChildren = children.Count;
				for (int i = 0; i < nChildren; ++i)
				{
					var child = children[i];
					child.UpdateWorldMatrices();
				}
			}
		}

		/// <summary>
		/// The container reports its own stage change through its ChildAdded or ChildRemoved event,
		/// with itself as the object, before base and children update.
		/// </summary>
		internal override void SetStage(Stage value)
		{
			if (value == null)
			{
				if (_childRemoved != null)
				{
					_childRemoved(this, new DisplayListEventArgs(DisplayListEvents.RemovedFromStage, this));
				}
			}
			else
			{
				if (_childAdded != null)
				{
					_childAdded(this, new DisplayListEventArgs(DisplayListEvents.AddedToStage, this));
				}
			}

			base.SetStage(value);

			if (this.children != null)
			{
				var nChildren = children.Count;
				for (int i = 0; i < nChildren; ++i)
				{
					children[i].SetStage(value);
				}
			}
		}

		/// <summary>
		/// Each child is detached, which raises ChildRemoved and clears its stage, but is not
		/// disposed.
		/// </summary>
		public override void Dispose()
		{
			if (this.children != null)
			{
				var childrenCopy = new List<DisplayObject>(this.children);
				foreach (DisplayObject obj in childrenCopy)
				{
					this.RemoveChild(obj);
				}
			}
			base.Dispose();
		}
		// fast access

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Token 0 is accepted and ignored; any other token throws.
			switch (token)
			{
				case 0:
					break;
				default:
					throw new Exception("Invalid inline token");
			}
		}

		static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>()
		{
			{ new FastTokenKey("numChildren=", 0), 2 }
		};
	}
}
