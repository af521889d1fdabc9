/*
 * An obsolete alias whose static properties return NativeNotificationSystem's Instance and
 * InstancePtr unchanged; its instances carry no state.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	[Obsolete("Use NativeNotificationSystem instead.")]
	public class NotificationReceiver
	{
		[Obsolete("Use NativeNotificationSystem.Instance instead.")] public static NativeNotificationSystem Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeNotificationSystem.Instance; } }
		[Obsolete("Use NativeNotificationSystem.InstancePtr instead.")] public static IntPtr InstancePtr { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeNotificationSystem.InstancePtr; } }

		[MethodImpl(MethodImplOptions.NoInlining)] public NotificationReceiver() {}
	}
}
