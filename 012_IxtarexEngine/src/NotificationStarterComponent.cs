using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	[Component("Notification Starter", false)]
	public class NotificationStarterComponent : Component, IFastAccess
	{
		/// <summary>
		/// The notification components of the world start scheduling: the requests they queued go
		/// out, and later ones at once.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			foreach (var notifications in World.Root.GetComponentsInChildren<BaseNotificationComponent>())
				notifications.ReadyToSchedule = true;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) { }

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
