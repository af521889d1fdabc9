/*
 * Scrolls a full-screen column of text lines by touch. A press records the finger position, and
 * each move turns the drag into a speed. Every line's Textfield is then shifted by that many of
 * its own heights. CurrentLines must hold at least one line before the first drag, which the
 * asserts check.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface.Screens
{
	public partial class ScrollableFullscreenText : UIMenu
	{
		public TemplateBg bg;
		public UIButton btnClose;

		protected List<Tuple<int, Textfield>> CurrentLines;
		protected bool reachedBottom;
		protected string LocalizationIdPrefix;
		
		/// <summary>
		/// Scales 30 by the screen height over the standard height, so a 1920 screen against a 960
		/// standard gives 60.
		/// </summary>
		protected float speedMouseScroll = Main.SCREEN_HEIGHT / Globals.Instance.STANDARD_HEIGHT * 30;
		protected Mouse mouse;
		
		public override InteractiveObject BackKeyHandler
		{
			get
			{
				return this.btnClose;
			}
		}
		public Mouse Mouse
		{
			get
			{
				return this.mouse;
			}
		}
		public ScrollableFullscreenText(string localizationIdPrefix)
		{
			LocalizationIdPrefix = localizationIdPrefix;

			this.mouse = new Mouse();
		}
		
		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			SetFocus(this);
			Stage.TouchBegin += this.Stage_TouchBegin;
			Stage.TouchMove += this.Stage_TouchMove;
			Stage.TouchEnd += this.Stage_TouchEnd;
		}
		
		protected void Stage_TouchBegin(object sender, TouchEventArgs touchEvent)
		{
			this.mouse.UpdatePosition((float)touchEvent.LocalX, (float)touchEvent.LocalY);
		}
		
		protected void Stage_TouchMove(object sender, TouchEventArgs touchEvent)
		{
			Debug.Assert(this.CurrentLines.Count > 0);

			// Mouse turns the new Y into a scroll amount. The 0.01 factor scales it down before
			// MoveLines multiplies it by each line's height.
			float speed = this.mouse.GetScroll((float)touchEvent.LocalY) * 0.01f;
			MoveLines(speed);
		}

		protected void Stage_TouchEnd(object sender, TouchEventArgs touchEvent)
		{
		}
		
		protected void MoveLines(float scrollSpeed)
		{
			// Once the bottom is reached, negative speeds are ignored, but a positive speed can
			// still move the text back.
			if (scrollSpeed < 0 && reachedBottom)
				return;

			Debug.Assert(CurrentLines.Count > 0);

			var target = CurrentLines[0];
			var targetLine = target.Item2;

			var first = CurrentLines[0];
			var last = CurrentLines[CurrentLines.Count - 1];

			// Both checks refuse the whole step rather than clamp it. The first line may not start
			// below the top edge, and the last may not end above the screen height. A line of
			// height 50 at speed 0.2 moves by 10.
			if ((first.Item2.y + (first.Item2.height * scrollSpeed)) > 0)
				return;
   
			if ((last.Item2.y + (first.Item2.height * scrollSpeed)) < Main.SCREEN_HEIGHT)
				return;

			for (int i = 0; i < this.CurrentLines.Count; i++)
			{
				var current = this.CurrentLines[i];
				var val = current.Item2;

				val.y += val.height * scrollSpeed;
			}

			// This becomes true once the last line sits at or above the screen height.
			reachedBottom = last.Item2.y <= Main.SCREEN_HEIGHT;
		}
		
		protected void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}
		
		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			Destroy();
		}

		protected virtual void MouseScroll(object sender, System.EventArgs e)
		{
		}
	}
}
