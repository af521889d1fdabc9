/*
 * Reward compensation menu holding a list of QuantifiedReward items, with itemsArea, a scrollbar
 * background and btnAccept on screen. It is built either from explicit title and description
 * strings or from a TunaInboxMessage. An OnAppFocusLost handler sits beside its stage add and
 * remove overrides.
 */
namespace UserInterface.Screens
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Text;
	using static Game.Constants;
	using Game.Rewards;
	using Game.SaveData;
	using UserInterface.Components;

	public class Compensation : UIMenu, IFastAccess
	{
		public TemplateBg bg;
		public UITextField header;
		public Textfield textDesc;
		public UIButton btnAccept;
		public MovieClip itemsArea;
		public MovieClip bgScrollbar;

		private string title;
		private string description;
		private List<QuantifiedReward> rewards;
		/// <summary>
		/// Being readonly, it can be set only during construction. Only the inbox-message
		/// constructor receives a value for it.
		/// </summary>
		private readonly bool claimOnMinimize;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Compensation(List<QuantifiedReward> rewards, string title, string description)
		{

		}


		/// <summary>
		/// Takes the rewards with an inbox message instead of separate title and description
		/// strings, plus the claimOnMinimize flag.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Compensation(List<QuantifiedReward> rewards, TunaInboxMessage message, bool claimOnMinimize)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, EventArgs e)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAppFocusLost()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnAccept_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}
	}

}
