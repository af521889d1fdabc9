using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	[Component("Notification Starter", false)]
	public class NotificationStarterComponent : Component, IFastAccess
	{
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void OnStart() { }

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value) { }

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
