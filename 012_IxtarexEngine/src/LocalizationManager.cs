using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	/// <summary>
	/// It is internal, so only this assembly can create one.
	/// </summary>
	internal class LocalizationManager
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocalizationManager()
		{
		}

		/// <summary>
		/// The language the application shows its text in, set by the localization component and
		/// cleared when the main loop closes.
		/// </summary>
		internal static LanguageInfo MainLanguage { get; set; }

		private static LocalizationManager instance;

		private readonly List<LanguageInfo> languages = new List<LanguageInfo>();

		private readonly Dictionary<string, CultureInfo> variants = new Dictionary<string, CultureInfo>();

		/// <summary>
		/// The manager the game's localization shares, made on first use and dropped by Dispose.
		/// </summary>
		internal static LocalizationManager Instance => instance ?? (instance = new LocalizationManager());

		internal LanguageInfo CurrentLanguage => MainLanguage;

		/// <summary>
		/// Initialized once languages were added to it.
		/// </summary>
		internal bool IsInited => languages.Count > 0;

		/// <summary>
		/// The languages the system prefers, the first first: the UI culture of the device.
		/// </summary>
		internal IEnumerable<CultureInfo> PreferredSystemLanguages => new[] { CultureInfo.CurrentUICulture };

		/// <summary>
		/// The system variant a language is shown in, by the language's code.
		/// </summary>
		internal CultureInfo this[string languageCode]
		{
			set { variants[languageCode] = value; }
		}

		internal void AddLanguage(LanguageInfo language)
		{
			if (!languages.Contains(language))
				languages.Add(language);
		}

		/// <summary>
		/// The language of the code among the added ones, else the engine's; null when it names none.
		/// </summary>
		internal LanguageInfo GetLanguage(string languageCode)
		{
			return languages.Find(language => language.LanguageCode == languageCode) ?? LocalizationComponent.FindLanguage(languageCode);
		}

		internal void Dispose()
		{
			languages.Clear();
			variants.Clear();
			if (instance == this)
				instance = null;
		}
	}
}
