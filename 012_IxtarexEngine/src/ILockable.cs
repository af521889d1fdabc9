using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A node that can be locked against edits: a game object or a component. LockedChanged is
	/// raised when Locked changes.
	/// </summary>
	public interface ILockable
	{
		bool Locked { get; }

		event EventHandler LockedChanged;
	}
}
