/*
 * Describes one part of a win streak event tree. It has top, middle and bottom reward icons, a
 * render clip, and four position clips: a start point plus one for each reward row.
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
	public class DegradingWinStreakEventTreePart : MovieClip,IFastAccess
	{
		public IconCurrencies iconRewardTop;
		
		public IconCurrencies iconRewardMiddle;
		
		public IconCurrencies iconRewardBottom;
		
		public MovieClip render;
		
		/// <summary>
		/// positionTop, positionMiddle and positionBottom match the three reward icon names one for
		/// one, while positionStart has no icon counterpart.
		/// </summary>
		public MovieClip positionStart;
		
		public MovieClip positionTop;
		
		public MovieClip positionMiddle;
		
		public MovieClip positionBottom;
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
