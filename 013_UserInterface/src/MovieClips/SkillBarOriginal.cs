/*
 * Draws a skill bar that tweens its stored value toward each new Value over a time proportional to
 * the change, and shows a particle clip when a bar that already had progress is set to full.
 */
using System;

using Game.Levels;

using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using static Ixtarex.Engine.UI.Animation.SimpleTweenEx;


namespace UserInterface.MovieClips
{
	public class SkillBarOriginal : Control, IValueProvider<float>
	{
		public MovieClip bg;
		public MovieClip fill;
		public MovieClip particle;

		#region Public Properties

		public event EventHandler OnFilled;

		#endregion

		float StartValue;
		protected float _value;
		private const int AnimationTime = 1000;

		#region Public Methods

		public SkillBarOriginal()
		{
		}

		public float Value
		{
			set
			{
				StartValue = _value;
				// The duration scales with the distance: going from 0.2 to 0.7 gives 1000 × 0.5 =
				// 500 ms, and dividing by 1f leaves it unchanged.
				Tween((int)(AnimationTime * Math.Abs(StartValue - value) / 1f), 0, 1, (t, pct) =>
				{
					// A non-finite pct, which can come from a zero-length tween, is treated as 1
					// so the value lands on its target.
					_value = MathUtils.Lerp(StartValue, value, (float.IsFinite(pct) ? pct : 1f));
					return true;
				});
				// This runs right after the tween starts, so it reads _value as it was then; for
				// _value ≥ 0 it equals fill.width × (1 + _value).
				float max = Math.Max(fill.width, fill.width + _value * fill.width);

				// The particle shows only when the bar had progress before and the new value is
				// full.
				particle.visible = StartValue > 0 && value >= 1;

				if (particle.visible)
				{
					particle.x = max;
					particle.y = -3;
				}
			}
		}

		#endregion

		private void SkillBar_EnterFrame(object sender, EventArgs e)
		{
		}

		public void SetInitValue(float value)
		{
			_value = value;
		}

		public void ColorizeBar(Ixtarex.Engine.Color32 color)
		{
		}
	}
}
