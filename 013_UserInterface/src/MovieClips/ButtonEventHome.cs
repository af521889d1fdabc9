/*
 * Declares a UIButton subclass for an event home button. Apart from the explicit IFastAccess
 * member and its own static token map, it adds nothing, so its look and input handling come from
 * UIButton.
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
	public class ButtonEventHome : UIButton,IFastAccess
	{
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
