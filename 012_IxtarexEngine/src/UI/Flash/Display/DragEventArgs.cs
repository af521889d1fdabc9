using System;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// Provides data for drag events.
	/// </summary>
	public class DragEventArgs : EventArgs
	{
		#region Members

		IDraggable _source;
		IDroppable _target;
		IDroppable _relatedTarget;
		bool _accept;
		Vector2 _localPos;
		object _data;
		DragEventKind _kind;


		#endregion

		#region Properties

		/// <summary>
		/// Sets the object being dragged.
		/// </summary>
		protected IDraggable Source { set { this._source = value; } }

		/// <summary>
		/// Sets the object where the dragged object is placed.
		/// </summary>
		protected IDroppable Target { set { this._target = value; } }

		/// <summary>
		/// Sets the location relative to the target.
		/// </summary>
		protected Vector2 LocalPos { set { this._localPos = value; } }

		/// <summary>
		/// Sets whether the drop is accepted.
		/// </summary>
		public bool Accept { set { this._accept = value; } }

		/// <summary>
		/// Write-only like the other members. Accept is the only public setter, which lets handlers
		/// accept a drop.
		/// </summary>
		protected object Data { set { this._data = value; } }
		#endregion

		/// <summary>
		/// What happens to the target: the drag enters it, moves over it, leaves it or drops on it.
		/// </summary>
		public enum DragEventKind
		{
			Drop,
			Enter,
			Over,
			Leave,
		}

		/// <summary>
		/// The payloads a drag carries.
		/// </summary>
		public static class SEntities
		{
			/// <summary>
			/// What is being dragged, handed to BeginDragDrop.
			/// </summary>
			public class DragData
			{
			}
		}

		public DragEventKind Kind { get { return _kind; } }

		/// <summary>
		/// Set once a target has accepted the drag by calling PreventDefault.
		/// </summary>
		public bool PreventDefaultTriggered { get { return _accept; } }

		public void PreventDefault()
		{
			_accept = true;
		}

		public static DragEventArgs CreateDragEnterEvent(IDraggable source, SEntities.DragData data, IDroppable target, Vector2 localPos)
		{
			return new DragEventArgs(source, data, target, null, localPos) { _kind = DragEventKind.Enter };
		}

		public static DragEventArgs CreateDragOverEvent(IDraggable source, SEntities.DragData data, IDroppable target, Vector2 localPos)
		{
			return new DragEventArgs(source, data, target, null, localPos) { _kind = DragEventKind.Over };
		}

		/// <summary>
		/// The event the previous target gets when the drag has left it for relatedTarget (null when
		/// nothing accepting is under the touch).
		/// </summary>
		public static DragEventArgs CreateDragEvent(IDraggable source, SEntities.DragData data, IDroppable target, IDroppable relatedTarget, Vector2 localPos)
		{
			return new DragEventArgs(source, data, target, relatedTarget, localPos) { _kind = DragEventKind.Leave };
		}

		/// <summary>
		/// A drop of data on target.
		/// </summary>
		public DragEventArgs(IDraggable source, object data, IDroppable target, IDroppable relatedTarget, Vector2 localPos)
			: this(source, target, localPos, data)
		{
			this._relatedTarget = relatedTarget;
		}

		/// <summary>
		/// Every value is set here; the properties are write-only.
		/// </summary>
		public DragEventArgs(IDraggable source, IDroppable target, Vector2 localPos, object data)
			: base()
		{
			this._source = source;
			this._target = target;
			this._localPos = localPos;
			this._data = data;
		}
	}
}
