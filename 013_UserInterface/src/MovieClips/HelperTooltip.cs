/*
 * Text tooltip with an optional action button that pops in with a short scale and fade tween and
 * fades out again. ShowTooltip and HideTooltip share one TweenSequence field, and each kills an
 * active tween before starting its own, so the latest call wins. When a hide time is given, the
 * tooltip hides itself after the hold unless the action button is showing.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.Utils;
using Ixtarex.Engine.UI;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
	[RuntimeExecutable("UserInterface.MovieClips", "HelperTooltip")]
	public class HelperTooltip : UserInterface.Components.UITextField
	{
		public Ixtarex.Engine.UI.Flash.Display.MovieClip bg;
		public UserInterface.Components.UIButton btnAction;
		private TweenSequence fadeTween;
		private Action buttonCallback;
		
		public HelperTooltip() : base()
		{
			this.Visible = false;
		}

		public HelperTooltip(string label, string buttonText = null, Action callback = null) : base()
		{
			this.Label = label;
			this.Visible = false;
			this.SetupButton(buttonText, callback);
		}

		private void BtnAction_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			buttonCallback?.Invoke();
			HideTooltip();
		}

		public void SetupButton(string buttonText = null, Action callback = null)
		{
			if (string.IsNullOrEmpty(buttonText))
			{
				btnAction.Visible = false;
				buttonCallback = null;
			}
			else
			{
				btnAction.Visible = true;
				btnAction.SetupButton(buttonText, "ContinueBlue", 75.0f);
				buttonCallback = callback;
			}
		}
		
		public void ShowTooltip(string label, float hideTime = 0f)
		{
			if (fadeTween != null && fadeTween.IsActive)
			{
				fadeTween.Kill();
			}

			bg.ScaleX = 1;
			
			this.Label = label;
			this.Visible = true ;
			fadeTween = new TweenSequence();
			fadeTween.Add(fromProps: new { ScaleX = 0.5f, ScaleY = 0.5f, Alpha = 0.25f },
				toProps: new { ScaleX = 1f, ScaleY = 1.0f, Alpha = 0.75f }, time: 100);
			
			if (hideTime > 0)
			{
				// Holds Alpha at 0.75 for hideTime. For example, hideTime 2000 gives 100 to fade
				// in, 2000 held, then the 100 fade of HideTooltip: 2200 in all.
				fadeTween.Add(toProps: new {Alpha = .75f}, time: hideTime, 
					onComplete: this.HideOnFadeEnd, onCompleteParams: this);
			}

			fadeTween.Play();
			
			// The button stays visible only if it already was and has a text id, so SetupButton
			// must run before ShowTooltip.
			btnAction.Visible = !string.IsNullOrEmpty(btnAction.TextID) && btnAction.Visible;
		}

		private void HideOnFadeEnd(object obj)
		{
			var tooltip = obj as HelperTooltip;
			
			if (tooltip == null)
			{
				return;
			}

			// A visible button keeps the tooltip open so the action can still be tapped.
			if (btnAction.Visible)
			{
				return;
			}
			HideTooltip();
		}

		private void HideOnTap(object sender, TouchEventArgs touchEvent)
		{
			HideTooltip();
		}

		public void HideTooltip()
		{
			if (fadeTween != null && fadeTween.IsActive)
			{
				fadeTween.Kill();
			}
			fadeTween = new TweenSequence();    
			fadeTween.Add(toProps: new { Alpha = 0f }, delay: .0f, time: 100);
			// Only Text is cleared at the end; Visible stays true with Alpha at 0.
			fadeTween.OnComplete = param =>
			{
				this.Text = "";
			};
			fadeTween.Play();
		}
	}
}
