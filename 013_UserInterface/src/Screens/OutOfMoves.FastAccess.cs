/*
 * Routes named child objects of the OutOfMoves screen into ten of its fields. Each map entry pairs
 * a name key with a member index. SetFastValue looks up a key built from the incoming level and
 * token and switches on the index to assign and cast the value; unknown tokens are passed to the
 * base class. The index values skip some numbers, so only the exact match between a map value and
 * a case label matters.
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
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
	public partial class OutOfMoves : IFastAccess
	{
		//***********************************************************************
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>() {
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "textOutOfMoves", false, false), 0x000000f1 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "continueBadge", false, true), 0x000000f2 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "btnClose", false, true), 0x000000f3 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "btnBuy", false, true), 0x000000f5 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "bg", false, true), 0x000000f8 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "bubbleLarge", false, true), 0x000000f9 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "render", false, false), 0x000000fa },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "topbarSC", false, true), 0x000000fb },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "textLoseProgress", false, false), 0x000000fc },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "textLoseProgressDesc", false, false), 0x000000fd },
		};
		//***********************************************************************

		//***********************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			int memberIdx;
			// A hit depends on the (level, token) key comparing equal to one of the named keys
			// above; otherwise nothing here is assigned and the base class handles the token.
			if(__FastAccessMap.TryGetValue(new FastTokenKey(level, token), out memberIdx)) {
				switch(memberIdx) {
					case 0x000000f1: textOutOfMoves = (Textfield)value; break;
					case 0x000000f2: continueBadge = (OutOfMovesContinueBadge)value; break;
					// btnClose is bound as a ButtonGiveUp, so a plain UIButton under this name
					// throws InvalidCastException.
					case 0x000000f3: btnClose = (ButtonGiveUp)value; break;
					case 0x000000f5: btnBuy = (UIButtonBuy)value; break;
					case 0x000000f8: bg = (TemplateBg)value; break;
					// bubbleLarge is typed as OutOfMovesRequirements; OutOfMoves relies on its
					// SetImage method and its alpha and visible properties.
					case 0x000000f9: bubbleLarge = (OutOfMovesRequirements)value; break;
					case 0x000000fa: render = (MovieClip)value; break;
					case 0x000000fb: topbarSC = (TopbarSlotSC)value; break;
					case 0x000000fc: textLoseProgress = (Textfield)value; break;
					case 0x000000fd: textLoseProgressDesc = (Textfield)value; break;
				}
			} else
				base.SetFastValue(token, level, value);
		}
		//***********************************************************************
	}
}
