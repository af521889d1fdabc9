/*
 * Binds no fields of its own for the ParentInfo screen. The map is empty, so every SetFastValue
 * call is handed to the base class.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display; 
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Screens
{
	public partial class ParentInfo : IFastAccess
	{
		//***********************************************************************
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>() {

		};
		//***********************************************************************

		//***********************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			int memberIdx;
			// With no entries, TryGetValue is always false, so the empty switch is never reached
			// and each token goes to base.SetFastValue.
			if(__FastAccessMap.TryGetValue(new FastTokenKey(level, token), out memberIdx)) {
				switch(memberIdx) {

				}
			} else
				base.SetFastValue(token, level, value);
		}
		//***********************************************************************
	}
}
