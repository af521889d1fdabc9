/*
 * Shows one battle pass reward slot built from a background, amount text, effect clip, currency
 * icon, and lock and tick icons. SetupItem takes the reward together with claim and gold lock
 * flags. The four public properties can be set only from inside the class. Tap handlers for the
 * slot and for a claim button, a floating text helper and an added-to-stage handler handle the
 * interaction.
 */
using System.Runtime.CompilerServices;
using System;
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
using Game.Rewards;

namespace UserInterface.MovieClips
{
	public class BattlePassReward : Control,IFastAccess
	{
		public MovieClip bg;
		
		public Textfield textAmount;
		
		public MovieClip fx;
		
		public IconCurrencies icon;
		
		public MovieClip iconLock;
		
		public MovieClip iconTick;
		
		/// <summary>
		/// Starts false. SetupItem has a parameter with the same name, so inside that method the
		/// bare name refers to the parameter, and this field must be written as this.showGoldLock.
		/// </summary>
		private bool showGoldLock = false;
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		public Reward battlePassReward
		{
			get;
			// NoInlining applies only to this private setter and stops the JIT from inlining it.
			// The public getter is not affected.
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}
		
		public QuantifiedReward reward
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}
		
		public GameObject goldLockObject
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}
		
		public bool ShowClaim
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}
		
		/// <summary>
		/// The battlePassReward parameter also shares its name with the property, so
		/// this.battlePassReward is needed to reach the property inside the method.
		/// </summary>
		public void SetupItem(Reward battlePassReward, bool showClaim, bool showGoldLock)
		{
		}
		
		private void BattlePassReward_AddedToStage(object sender, EventArgs e)
		{
		}
		
		private void BattlePassReward_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}
		
		private void ShowFloatingText(TouchEventArgs touchEvent, string locId)
		{
		}
		
		private void BtnClaim_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
