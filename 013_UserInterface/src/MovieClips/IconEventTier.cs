/*
 * Defines an event tier label as a UITextField subclass. It also provides a static Free instance,
 * which is created the first time it is read.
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
	public class IconEventTier : UITextField,IFastAccess
	{
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;

		/// <summary>
		/// The free tier: the one tier label that buttons of free rewards hold.
		/// </summary>
		public static IconEventTier Free => free ??= new IconEventTier();

		/// <summary>
		/// Backs Free. The ??= operator in the getter creates an instance only while this field is
		/// null, so the first read stores one and every later read returns that same object.
		/// </summary>
		private static IconEventTier free;
	}
}
