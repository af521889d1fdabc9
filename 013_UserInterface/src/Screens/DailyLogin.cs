/*
 * A UIMenu daily-login screen built from this week's reward list, the week type and the day, with
 * an optional list of next week's rewards. It shows them through a luggage clip, a title and a
 * close button, with focus-in and focus-out handlers and a tween cancellation token.
 */
using Ixtarex;
using System;
using System.Collections.Generic;
using Game.Utils;

namespace UserInterface.Screens
{
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Animation;

	using Manhattan;

	using Game.DailyLogin;

	using UserInterface.Components;
	using UserInterface.MovieClips;
	using UserInterface.Buttons;

	public class DailyLogin : UIMenu
	{
		#region MovieClips

		public TemplateBg bg;
		public DailyLoginLuggage luggage;
		public ButtonCloseScreen btnClose;
		public Textfield textTitle;

		#endregion

		#region Fields

		private List<RewardImageData> dailyRewards;
		private List<RewardImageData> nextWeekRewards;
		private int day;
		private int weekType;

		private TweenCancellationToken cancellationToken;

		#endregion

		#region Constructor

		/// <summary>
		/// nextWeekRewards defaults to null, so callers may leave it out; the other three arguments
		/// are required.
		/// </summary>
		public DailyLogin(List<RewardImageData> dailyRewards, int weekType, int day,
			List<RewardImageData> nextWeekRewards = null)
		{
		}

		#endregion

		#region UiMenu

		private void DailyLogin_FocusOut(object sender, EventArgs e)
		{
		}

		public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs) 
		{ 
		}

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
		}

		private void DailyLogin_FocusIn(object sender, EventArgs e)
		{
		}
		
		#endregion

		#region Show/Hide logic
		
		private void StartShowAnimation()
		{
		}

		private void ShowNextWeek(object param)
		{
		}

		#endregion
		
		#region BackVision
		
		/// <summary>
		/// A get-only auto-property, so its value can be set only in the constructor or an
		/// initializer.
		/// </summary>
		public override Ixtarex.Engine.UI.Flash.Display.InteractiveObject BackKeyHandler { get; }
		
		#endregion
		
		#region ClickButtons(handlers)

		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}
		
		private void OnMenuPop(object sender, EventArgs args)
		{
		}

		/// <summary>
		/// The setter is private, so only this class can change which day clip is current.
		/// </summary>
		public DailyLoginDayBase CurrentDayMc { get; private set; }

		#endregion
	}
}
