/*
 * Lays out one battle pass tier row: two BattlePassReward slots, an IconEventTier label, a
 * separator, an effect clip and a claim button, with a touch handler for a claim tap.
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
using Game.SideProgress.BattlePass;

namespace UserInterface.MovieClips
{
	public class BattlePassTier : Control,IFastAccess
	{
		public BattlePassReward rewardOne;
		
		public BattlePassReward rewardTwo;
		
		public IconEventTier tier;
		
		public MovieClip separator;
		
		public MovieClip effect;
		
		public UIButton btnClaim;
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		/// <summary>
		/// Has the sender and TouchEventArgs signature that tap events use, so it can be attached
		/// to a tap event such as the one on btnClaim.
		/// </summary>
		private void ButtonClaim_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
