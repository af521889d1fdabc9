using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Tells a component group's handlers whether a component joined the group or left it.
	/// </summary>
	public class GroupMembershipChangedEventArgs : EventArgs
	{
		public static readonly GroupMembershipChangedEventArgs Join = new GroupMembershipChangedEventArgs(true);
		public static readonly GroupMembershipChangedEventArgs Leave = new GroupMembershipChangedEventArgs(false);

		private GroupMembershipChangedEventArgs(bool joined)
		{
			this.Joined = joined;
		}

		public bool Joined { get; }
	}
}
