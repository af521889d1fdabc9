/*
 * Engine component registered under "Components/AutomationCheat", with the attribute's second
 * argument false. It keeps no instance state and forwards each IFastAccess write to the FastAccess
 * helper.
 */
#region
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game.Scripts;
#endregion AutomationCheat
namespace Game.Components
{
	[Component("Components/AutomationCheat", false)]
	internal class AutomationCheat : global::Ixtarex.Engine.Component, global::Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Static, so one token map is shared by every AutomationCheat instance.
		/// </summary>
		static Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		#region enums

		#endregion
		#region lifetime
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AutomationCheat()
		{
			// Base Constructor
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Hands the shared map, this instance, the token, the level and the value to the
			// generic helper.
			global::Ixtarex.Aspects.FastAccess.SetFastValue<AutomationCheat>(__FastAccessMap, this, token, level, value);
		}
		#endregion
	}
}
