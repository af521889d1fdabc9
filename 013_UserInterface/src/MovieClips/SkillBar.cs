/*
 * Draws a skill progress bar whose fill and mask scale horizontally to the current value, so 0
 * shows an empty bar and 1 a full one. Value and SetInitValue both store the value and set both
 * scales at once, with no animation.
 */
using System;

using Game.Levels;

using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;

using static Ixtarex.Engine.UI.Animation.SimpleTweenEx;
using UserInterface.Components;


namespace UserInterface.MovieClips
{
	public class SkillBar : Control, IValueProvider<float>
	{
		public MovieClip bg;
		public MovieClip fill;
		public MovieClip msk;
		public MovieClip iconSkill;

		#region Public Properties

		public event EventHandler OnFilled;

		#endregion

		float StartValue;
		protected float _value;
		private const int AnimationTime = 1000;

		#region Public Methods

		public SkillBar()
		{
		}

		public float Value
		{
			set
			{
				_value = value;

				// Fill and mask get the same scale so the visible part matches; for example, 0.25
				// shows a quarter-width bar.
				fill.ScaleX = _value;
				msk.ScaleX = _value;
			}
		}

		#endregion

		private void SkillBar_EnterFrame(object sender, EventArgs e)
		{
		}

		public override void Advance(ref TimeSpan dt)
		{
			// Only passes the frame time on to Control.
			base.Advance(ref dt);
		}

		public void SetInitValue(float value)
		{
			_value = value;
			fill.ScaleX = _value;
			msk.ScaleX = _value;
		}

		internal void SetSkillIcon(string skillName)
		{
		}

		public void ColorizeBar(Color32 color)
		{
		}
	}
}
