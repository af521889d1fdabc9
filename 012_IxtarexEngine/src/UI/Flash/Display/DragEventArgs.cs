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
		bool _accept;
		Vector2 _localPos;
		object _data;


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
