/*
 * A UIMenu screen for a DegradingWinStreakEvent, built from the event passed to its constructor.
 * It has a timer, play and close buttons, and a scrolling area with masks and gradients at top and
 * bottom. Its tree-part, branch, reward-count and progress fields are readonly, so they are fixed
 * once construction ends. The back key is forwarded to the global screen manager.
 */
using Ixtarex;
using System;
using Ixtarex.Util;

namespace UserInterface.Screens
{
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;

	using Manhattan;

	using Game;
	using Game.SocialEvents.ConcreteEvents;

	using UserInterface.Components;
	using MovieClips;

	using System.Threading;

	public class DegradingWinStreakEventMain : UIMenu
	{
		#region Movieclips

		public TemplateBg bg;
		public Ixtarex.Engine.UI.Flash.Text.Textfield textTitle;
		public Ixtarex.Engine.UI.Flash.Text.Textfield textDesc;
		public UITimer timer;
		public UIButton btnPlay;
		public UIButton btnClose;

		public Ixtarex.Engine.UI.Flash.Display.MovieClip scrollArea;
		public Ixtarex.Engine.UI.Flash.Display.MovieClip topMask;
		public Ixtarex.Engine.UI.Flash.Display.MovieClip topGradient;
		public Ixtarex.Engine.UI.Flash.Display.MovieClip bottomMask;
		public Ixtarex.Engine.UI.Flash.Display.MovieClip bottomGradient;

		#endregion

		#region Fields

		private readonly int treePartPerTreeBranch;

		/// <summary>
		/// Typed as the CharacterLoader nested in DegradingWinStreakEventScreen, and readonly, so
		/// it can be assigned only during construction.
		/// </summary>
		private readonly DegradingWinStreakEventScreen.CharacterLoader characterRenderer;

		#endregion

		#region Constructor

		public DegradingWinStreakEventMain(DegradingWinStreakEvent socialEvent)
		{
		}

		#endregion

		#region Engine.UI.Flash.Display.DisplayObject Overrides

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
		}

		private void DegradingWinStreakEventMain_EnterFrame(object sender, EventArgs e)
		{
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
		}

		#endregion

		#region Methods

		private void InitBackground()
		{
		}

		private void InitButtons()
		{
		}

		private void InitScrollingList()
		{
		}

		private void InitTreePart(DegradingWinStreakEventTreePart treePart, int treePartIndex)
		{
		}

		private void LoadTreePartCharacter(DegradingWinStreakEventTreePart treePart, int treePartIndex)
		{
		}

		private void InitScroll()
		{
		}

		private void UpdateRewardIcon(MovieClip icon, int index)
		{
		}

		private void LoadRewardIcon(MovieClip render, int index)
		{
		}

		#endregion

		#region Back Key Vision

		/// <summary>
		/// The back key goes to Global.UIScreenManager's handler, read each time the property is
		/// accessed, rather than to a control on this screen.
		/// </summary>
		public override Ixtarex.Engine.UI.Flash.Display.InteractiveObject BackKeyHandler => Global.UIScreenManager.BackKeyHandler;

		#endregion

		#region Button Handlers

		private void BtnPlay_OnClick(object sender, TouchEventArgs touchEvent)
		{
		}

		private void BtnClose_OnClick(object sender, TouchEventArgs touchEvent)
		{
		}

		/// <summary>
		/// Public and settable, so callers outside this class can change it at any time.
		/// </summary>
		public bool InitScrollFromTopToBottom { get; set; }

		#endregion

		private readonly int currentTreePart;

		private readonly int currentTreeBranch;

		private readonly DegradingWinStreakEvent socialEvent; 

		private readonly int treePartCount;

		private readonly int rewardCount;

		private readonly int progress;

		/// <summary>
		/// The only field in this group that is not readonly, so it can be replaced after
		/// construction.
		/// </summary>
		private CancellationTokenSource cancellationTokenSource;
	}
}
