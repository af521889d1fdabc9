/*
 * Declares two daily login types: TextDailyLoginDay, a UITextField subclass, and DailyLoginDay,
 * which inherits its textDay, textAmount and icon parts from DailyLoginDayBase. Neither adds
 * anything beyond the IFastAccess member.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;
using Ixtarex.Util;
using UserInterface.Components;
using Game;

namespace UserInterface.MovieClips
{
	public class TextDailyLoginDay : UITextField,IFastAccess
	{
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
	
	public class DailyLoginDay : DailyLoginDayBase,IFastAccess
	{
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		/// <summary>
		/// Each class in the chain declares its own private static map, so DailyLoginDay and
		/// DailyLoginDayBase do not share a dictionary.
		/// </summary>
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
