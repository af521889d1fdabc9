/*
 * A UIMenu screen with a background, title and description text fields, a render clip and a close
 * button, plus a task cancellation token source and a tween cancellation token.
 */
using Ixtarex;

namespace UserInterface.Screens
{
	using System;

	using Ixtarex.Engine;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;

	using Game.DataTables;

	using System.Threading;

	using UserInterface.Components;

	public class ContentEnd : UIMenu
	{
		public TemplateBg bg;
		public Textfield textTitle;
		public Textfield textDesc;
		public MovieClip render;
		public UIButton btnClose;

		/// <summary>
		/// Static, so the one flag is shared by every instance and keeps its value across screens
		/// until code assigns it again.
		/// </summary>
		public static bool AlreadyShown = false;

		private CancellationTokenSource cts;
		private Ixtarex.Engine.UI.Animation.TweenCancellationToken tcts;
		private System.Collections.Generic.List<object> fadeObjects;

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
		}

		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
		}

		private void LoadCharacterModel()
		{
		}

		private void InitRender()
		{
		}
	}
}
