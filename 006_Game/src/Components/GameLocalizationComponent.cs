using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Scripts;
using Ixtarex.CaptainPlanet;
using Ixtarex.Logs;

namespace Game.Components
{
	/// <summary>
	/// Subclasses <see cref="LocalizationComponent"/> and provides facilities for:
	/// - Forcing the Game language to the System language upon first run: the first time the game would run, the system language is enforced in the Game (if supported).
	/// </summary>
	public class GameLocalizationComponent : LocalizationComponent, IFastAccess
	{
		#region Fields

		public LanguageInfo RequiredLanguage { get; private set; } = null;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		bool gameLanguagePromptNeeded;
		public bool GameLanguagePromptNeeded { set => gameLanguagePromptNeeded = value; }

		#endregion

		/// <summary>
		/// Registers every supported language except the current one, then makes sure a language is
		/// selected.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();

			foreach (var languageId in CaptainPlanet.Instance.Manifest.GetSupportedLanguages())
			{
				var info = FindLanguage(languageId);
				if (info.Equals(LocalizationManager.Instance.CurrentLanguage)) continue;

				LocalizationManager.Instance.AddLanguage(info);
			}

			EnsureLanguageSelected();
		}

		public override void OnStop()
		{
			// The shared manager is disposed only after the base class has stopped.
			base.OnStop();
			LocalizationManager.Instance.Dispose();
		}

        public void ClearRequiredLanguage()
        {
	        RequiredLanguage = null;
        }

		/// <summary>
		/// Once the manager is initialized, no language is required any more.
		/// </summary>
		void HandleFallbackLanguage()
		{
			if (LocalizationManager.Instance.IsInited)
			{
				ClearRequiredLanguage();
				return;
			}

			var iLanguageVariants = LocalizationManager.Instance.PreferredSystemLanguages;
			if (iLanguageVariants != null)
			{
				foreach (var iLanguageVariant in iLanguageVariants)
				{
					// If a preferred system language has the default language's name, that variant
					// is assigned directly and nothing is required.
					if (string.Equals(GameLocalization.DefaultLanguage, iLanguageVariant.Name))
					{
						LocalizationManager.Instance[LoadGameLanguage()] = iLanguageVariant;
						return;
					}
				}
			}
			
			// No matching system language, or no list at all: the default language becomes the
			// required one.
			RequiredLanguage = LocalizationManager.Instance.GetLanguage(GameLocalization.DefaultLanguage);
		}

		/// <summary>
		/// Makes sure the game shows a language: the fallback tells whether one is required, and a
		/// required language is set.
		/// </summary>
		void EnsureLanguageSelected()
		{
			HandleFallbackLanguage();
			if (RequiredLanguage != null)
				SetLanguage(RequiredLanguage);
		}

		/// <summary>
		/// The code of the language the game is shown in.
		/// </summary>
		string LoadGameLanguage()
		{
			return Culture.Language?.LanguageCode;
		}
    }
}
