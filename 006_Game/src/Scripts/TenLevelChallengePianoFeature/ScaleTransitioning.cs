/*
 * Animates its object's local scale along the settings' nodes: Init sets target and key and builds
 * the animation; Start clears its service's animations and builds afresh.
 */
using Ixtarex.Util;
using Ixtarex.Engine;


namespace Game.Scripts.TenLevelChallengePianoFeature
{
	
	[Component("Scripts/TenLevelChallenge/ScaleTransitioning")]
	public class ScaleTransitioning : Transitioning<ScaleTransitioningSettings>
	{
		[Verb]
		public override void Init()
		{
			Settings.Key = nameof(Transform.localScale);
			Settings.Target = GameObject;
			Settings.UpdateComponent = true;

			Build();
		}

		[Verb]
		public override void Start()
		{
			AnimationService.RemoveAll();

			Build();
		}

		private void Build()
		{
			AnimationService.Build(Settings, 0.0f);
		}
	}

}
