/*
 * A UIMenu credits screen holding scroll speed and touch position state for scrolling lines of
 * text, a close button, and a fixed integer array kept alongside a second array that starts null.
 */
using System;
using Ixtarex;

namespace UserInterface.Screens
{
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;
	using Game.DataTables;
	using Game;

	using UserInterface.Components;


	public class Credits : UIMenu
	{
		/// <summary>
		/// Returns null, so this screen supplies no interactive object for the back key.
		/// </summary>
		public override Ixtarex.Engine.UI.Flash.Display.InteractiveObject BackKeyHandler => null;
		private float defaultScrollSpeed = -15f;

		public TemplateBg bg;
		public MovieClip gradientBottom;
		public UIButton btnClose;

		/// <summary>
		/// Starts null; each entry pairs an int with a Textfield.
		/// </summary>
		private System.Collections.Generic.List<System.Tuple<int, Textfield>> CurrentLines = null;

		private int[] CheatCode = { 1, 1, 2, 3, 5, 8, 13, 21, 34, 55, 89 };
		/// <summary>
		/// Starts null, unlike CheatCode, which holds eleven fixed values.
		/// </summary>
		private int[] CurrentCode = null;

		private System.Tuple<string, string>[] creditsStrings;

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
		}

		private void CheatSwitchButton_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}

		// SCROLL RELATED
		protected float speedMouseScroll = 0.6f;
		protected Ixtarex.Engine.Mouse mouse;

		/// <summary>
		/// Get-only auto-property, so it can be assigned only in a constructor or initializer of
		/// this class; it is separate from the protected mouse field.
		/// </summary>
		public Ixtarex.Engine.Mouse Mouse { get; }

		/// <summary>
		/// Starts at zero, apart from the -15 held in defaultScrollSpeed.
		/// </summary>
		private float scrollSpeed = 0;

		private void Stage_TouchBegin(object sender, TouchEventArgs touchEvent)
		{
		}

		private float previousTouchPosY = 0;

		private void Stage_TouchMove(object sender, TouchEventArgs touchEvent)
		{
		}

		private void Stage_TouchEnd(object sender, TouchEventArgs touchEvent)
		{
		}

		private void UpdateCredits(object sender, EventArgs e)
		{
		}

		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
		}
	}
}
