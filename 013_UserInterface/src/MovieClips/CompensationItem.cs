/*
 * Represents one compensation entry as an amount text field and an icon clip. Unlike
 * CharacterCompensationItem, it has no constructor, no stage handlers and no behaviour of its own.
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
	public class CompensationItem : Control,IFastAccess
	{
		public UITextField textAmount;
		
		public MovieClip icon;
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
