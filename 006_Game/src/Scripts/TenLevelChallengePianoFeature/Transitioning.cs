/*
 * Base for the position and scale transitions: subclasses fill in the Settings in Init and build
 * animations from it, and each instance has its own AnimationService.
 */
using Ixtarex.Util;
using Ixtarex.Engine;


namespace Game.Scripts.TenLevelChallengePianoFeature
{
	public abstract class Transitioning<SettingsT> : Component
	{
		#region Properties
		public SettingsT Settings
		{
			set => _settings = value;
			get => _settings;
		}
		#endregion

		#region Components
		private SettingsT _settings;
		#endregion

		public abstract void Init();

		public abstract void Start();

		/// <summary>
		/// Runs the animations built from the settings.
		/// </summary>
		protected AnimationService AnimationService { get; } = new AnimationService();
	}

}
