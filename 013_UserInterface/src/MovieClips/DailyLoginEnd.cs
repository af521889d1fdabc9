/*
 * Marks the closing daily login entry. It inherits every visual part from DailyLoginDayBase and
 * adds only the IFastAccess member and its own static map.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Game;

namespace UserInterface.MovieClips
{
	public class DailyLoginEnd : DailyLoginDayBase,IFastAccess
	{
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
