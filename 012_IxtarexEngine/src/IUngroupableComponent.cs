/*
 * Lets a component answer whether it belongs to a component group and announce membership changes
 * through an event.
 */
using System;

namespace Ixtarex.Engine
{
	public interface IUngroupableComponent
	{
		bool IsGroupMember(ComponentGroup group);

		event Action<Component, ComponentGroup> GroupMembershipChanged;
	}
}
