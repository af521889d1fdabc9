/*
 * Extends UIProgressBar for a collection event, adding a render clip, an IconEventTier label and a
 * progress text field on top of the base bar.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using UserInterface.Components;
using Game;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace UserInterface.MovieClips
{
	public class CollectionEventProgressBar : UIProgressBar,IFastAccess
	{
		public MovieClip render;
		
		public IconEventTier tier;
		
		public Textfield textProgress;
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
