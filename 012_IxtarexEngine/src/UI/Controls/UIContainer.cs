/*
 * Container whose Show and Hide raise events, with null arguments, both before and after their
 * transition animations. Being added or removed switches input for all of the stage's children on
 * or off. Show turns input on, makes the container visible, raises ShowHandler and then runs the
 * show animation, whose end raises ShowEndHandler. Hide raises HideHandler and then runs the hide
 * animation, whose end raises HideEndHandler.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Controls
{
	public class UIContainer : ContainerControl
	{
		public event EventHandler ShowHandler;
		public event EventHandler HideHandler;

		public event EventHandler ShowEndHandler;
		public event EventHandler HideEndHandler;

		public UIContainer()
			: base()
		{
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
			OnAdded();
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			OnRemoved();
		}

		protected virtual void OnAdded()
		{
			// This switches touch for the whole stage (all its children), not only this container.
			// Removal switches it off the same way.
			Stage.MouseChildren = true;
		}
		protected virtual void OnRemoved()
		{
			Stage.MouseChildren = false;
		}

		protected override void AnimShowEnd(MovieClip movie)
		{
			if (ShowEndHandler != null)
				ShowEndHandler(this, null);
		}

		protected override void AnimHideEnd(MovieClip movie)
		{
			if (HideEndHandler != null)
				HideEndHandler(this, null);
		}

		public override void Show()
		{
			Stage.MouseChildren = true;
			Visible = true;

			if (ShowHandler != null)
				ShowHandler(this, null);

			RunAnimTransitionShow();
		}

		/// <summary>
		/// Visible is not changed here, only by the animation, if at all.
		/// </summary>
		public override void Hide()
		{
			if (HideHandler != null)
				HideHandler(this, null);

			RunAnimTransitionHide();
		}
	}
}
