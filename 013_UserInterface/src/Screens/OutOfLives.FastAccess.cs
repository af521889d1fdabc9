/*
 * Routes named child objects of the OutOfLives screen into its seventeen fields: texts, buttons, a
 * notification switch, panels and movie clips. The static map pairs each name key with a member
 * index. SetFastValue builds a key from the incoming level and token, looks it up, and switches on
 * the index to store the value in the matching field. A token the map does not hold is handed to
 * the base class, so objects this screen does not declare are still bound somewhere above it.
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
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
	public partial class OutOfLives : IFastAccess
	{
		//***********************************************************************
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>() {
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "textOutOfLives", false, false), 0x00000225 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "textNextLife", false, false), 0x00000226 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "textNextLifeTime", false, false), 0x00000227 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "textContinue", false, false), 0x00000228 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "textZero", false, false), 0x00000229 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "switchNotification", false, true), 0x0000022a },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "btnRefill", false, true), 0x0000022b },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "btnClose", false, true), 0x0000022c },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "bg", false, true), 0x0000022d },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "render", false, false), 0x0000022e },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "bubble", false, false), 0x0000022f },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "extraLivesPanel", false, true), 0x00000230 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "heartRefill", false, true), 0x00000231 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "iconHeart", false, false), 0x00000232 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "topbarSC", false, true), 0x00000233 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "btnCloseOFT", false, true), 0x00000234 },
			{ new FastTokenKey(FastTokenKey.LevelType.Level2, "btnRefillOFT", false, true), 0x00000235 },
		};
		//***********************************************************************

		//***********************************************************************
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Receives the index stored in the map. Its value only matters through the switch
			// below, where each index in the map has exactly one case.
			int memberIdx;
			// The key built from level and token must compare equal to one of the named keys above
			// for a hit. A miss skips the switch entirely and delegates to the base class.
			if(__FastAccessMap.TryGetValue(new FastTokenKey(level, token), out memberIdx)) {
				switch(memberIdx) {
					// Every case casts to the field's declared type. For example, textNextLife
					// expects a Textfield, so binding a value of another type there throws
					// InvalidCastException.
					case 0x00000225: textOutOfLives = (Textfield)value; break;
					case 0x00000226: textNextLife = (Textfield)value; break;
					case 0x00000227: textNextLifeTime = (Textfield)value; break;
					case 0x00000228: textContinue = (Textfield)value; break;
					case 0x00000229: textZero = (Textfield)value; break;
					case 0x0000022a: switchNotification = (UISwitch)value; break;
					// btnRefill and btnRefillOFT are cast to UIButtonBuy, while btnClose and
					// btnCloseOFT are cast to plain UIButton.
					case 0x0000022b: btnRefill = (UIButtonBuy)value; break;
					case 0x0000022c: btnClose = (UIButton)value; break;
					case 0x0000022d: bg = (TemplateBg)value; break;
					case 0x0000022e: render = (MovieClip)value; break;
					case 0x0000022f: bubble = (MovieClip)value; break;
					// extraLivesPanel and heartRefill use screen-specific panel types. OutOfLives
					// calls their methods directly, so these bindings must succeed before the
					// screen gains focus or is shown.
					case 0x00000230: extraLivesPanel = (OutOfLivesExtraLivesPanel)value; break;
					case 0x00000231: heartRefill = (OutOfLivesHeartRefill)value; break;
					case 0x00000232: iconHeart = (MovieClip)value; break;
					// topbarSC is the slot object through which OutOfLives reaches the top bar's
					// currency counters.
					case 0x00000233: topbarSC = (TopbarSlotSC)value; break;
					case 0x00000234: btnCloseOFT = (UIButton)value; break;
					case 0x00000235: btnRefillOFT = (UIButtonBuy)value; break;
				}
			} else
				base.SetFastValue(token, level, value);
		}
		//***********************************************************************
	}
}
