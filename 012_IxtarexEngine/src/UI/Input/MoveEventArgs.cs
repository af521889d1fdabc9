/*
 * Event data carrying a touch's local position; content position and offset have internal setters,
 * so only this assembly fills them.
 */
using System;

using Ixtarex;
using Ixtarex.Engine.UI;


namespace Ixtarex.Engine.UI.Input
{
	public class MoveEventArgs : EventArgs
	{
		#region Properties

		public Vector2 TouchLocalPos { get; internal set; }

		public Vector2 ContentPosition { get; internal set; }

		public Vector2 Offset { get; internal set; }
		#endregion

		#region Class Methods

		public MoveEventArgs( Vector2 touchLocalPos )
			: base()
		{
			TouchLocalPos = touchLocalPos;
		}

		#endregion
	}
}
