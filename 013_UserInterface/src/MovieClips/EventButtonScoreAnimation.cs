/*
 * Shows either a score text or a reward render clip, chosen by showRewards, and removes itself
 * through a MaterialFade component. The fade is always set up in the constructor because
 * materialFade is still null at that point. When the fade component is destroyed, the control
 * destroys itself and completes shouldStartNextAnim. Fade polls once per frame until the render
 * reaches its end frame.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.Utils;
using UserInterface.Components;
using Game.Characters;
using Game.DataTables;
using Game.Utils;
using Game;
using static Ixtarex.Engine.Resources;
using System.Numerics;
using System.Threading.Tasks;
using Game.SocialEvents.ConcreteEvents;
using Game.Components;

namespace UserInterface.MovieClips
{
	[RuntimeExecutable("UserInterface.MovieClips", "EventButtonScoreAnimation")]
	public class EventButtonScoreAnimation : global::Ixtarex.Engine.UI.Controls.Control
	{
		public Ixtarex.Engine.UI.Flash.Display.MovieClip render;
		public UserInterface.Components.UITextField textScore;

		private int scoreWithoutMultiplier;
		private bool showRewards;
		private MaterialFade materialFade;
		private TaskCompletionSource<bool> shouldStartNextAnim;
		
		
		public EventButtonScoreAnimation(bool showRewards, int scoreWithoutMultiplier, bool HasMultiplier, string scoreIndicatorTag)
		{
			this.showRewards = showRewards;
			this.scoreWithoutMultiplier = scoreWithoutMultiplier;

			this.textScore.Label = "";

			this.textScore.Visible = !showRewards;
			this.render.Visible = showRewards;
			this.render.GotoAndStop("start");
			this.render.GotoAndPlay("pre");
			if (this.materialFade == null)
			{
				this.InitMaterialFade(scoreIndicatorTag);
			}
		}

		private void InitMaterialFade(string scoreIndicatorTag)
		{
			this.materialFade = this.AddComponent(this.materialFade);
			this.materialFade.HoldFor = 2.5f;
			this.materialFade.FadeAfter = 0.35f;
			this.materialFade.FadeLength = 0.15f;
			this.materialFade.OnDestroy = delegate
			{
				this.Destroy();
				// TrySetResult, unlike SetResult, does not throw if the task has already
				// completed.
				this.shouldStartNextAnim.TrySetResult(true);
			};
		}

		private void ButtonLeaderboardCollectingAnimation_EnterFrame(object sender, EventArgs e)
		{

		}

		private void Fade()
		{
			ScratchKey key = UserInterfaceScratchKeys.SocialEventModel_leaderboardScore;
			// If the active profile's sandbox holds 0 for the leaderboard score key, the polling
			// stops at once.
			if (Singleton<ProfileManager>.Instance.ActiveProfile.Sandbox.GetInt(key) == 0)
			{
				return;
			}
			if (showRewards && this.render.CurrentFrame != "end")
			{
				// Re-runs Fade one frame later, using 1f / GameRoot.FPS (for example 1/60 ≈ 0.0167
				// at 60), while rewards are shown and the render has not reached end.
				this.StartCoroutine(this.DelayCoroutine(new Action(this.Fade), 1f / GameRoot.FPS));
			}
		}
	}
}
