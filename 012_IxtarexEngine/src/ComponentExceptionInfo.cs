/*
 * Records one component failure: the failing component, its game object and type, the kind of
 * failure and the exception. The game object and type are copied at construction, and a null
 * component leaves both null.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public struct ComponentExceptionInfo
	{
		public GameObject GameObject;
		public VolatileReference<Component> Component;
		public Type ComponentType;
		public ComponentEventType FailType;
		public Exception Exception;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ComponentExceptionInfo(Component component, ComponentEventType failType, Exception exception)
		{
			GameObject = component != null ? component.gameObject : null;
			Component = new VolatileReference<Component>(component);
			ComponentType = component != null ? component.GetType() : null;
			FailType = failType;
			Exception = exception;
		}
	}
}
