/*
 * Provides a MovieClip for a daily login luggage panel. It has just a description text and a
 * background clip, and no methods besides the explicit IFastAccess member.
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
using Game;

namespace UserInterface.MovieClips
{
	public class DailyLoginLuggage : MovieClip,IFastAccess
	{
		public Textfield textDesc;
		
		public MovieClip bg;
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
