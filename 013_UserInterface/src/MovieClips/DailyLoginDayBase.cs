/*
 * Serves as the shared base for daily login entries: a MovieClip carrying a day text, an amount
 * text and an icon, which DailyLoginDay and DailyLoginEnd inherit.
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
	public class DailyLoginDayBase : MovieClip,IFastAccess
	{
		/// <summary>
		/// textDay is a UITextField, while textAmount is a plain Textfield. The two fields have
		/// different types even though their roles are similar.
		/// </summary>
		public UITextField textDay;
		
		public Textfield textAmount;
		
		public MovieClip icon;
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
