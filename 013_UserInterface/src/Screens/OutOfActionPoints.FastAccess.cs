/*
 * Routes named child objects of the OutOfActionPoints screen into its two button fields. A static
 * map pairs keys for btnClose and btnPlay with member indices. SetFastValue builds a key from the
 * incoming level and token; on a hit the index picks the field to assign, and any other token is
 * passed on to the base class.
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
using UserInterface.Components;

namespace UserInterface.Screens
{
	public partial class OutOfActionPoints : IFastAccess
	{
		//***********************************************************************
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>() {
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "btnClose", false, true), 0x0000011e },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "btnPlay", false, true), 0x0000011f },
		};
		//***********************************************************************

		//***********************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			int memberIdx;
			// The lookup only hits when FastTokenKey's equality treats this (level, token) key as
			// equal to one of the named keys above; a miss goes to the else branch.
			if(__FastAccessMap.TryGetValue(new FastTokenKey(level, token), out memberIdx)) {
				switch(memberIdx) {
					// Both cases cast to UIButton, so a value of any other type throws
					// InvalidCastException instead of leaving the field null.
					case 0x0000011e: btnClose = (UIButton)value; break;
					case 0x0000011f: btnPlay = (UIButton)value; break;
				}
			} else
				base.SetFastValue(token, level, value);
		}
		//***********************************************************************
	}
}
