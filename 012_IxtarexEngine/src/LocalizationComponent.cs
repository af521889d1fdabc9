/*
 * Chooses and switches the game's display language, saves the choice through the data provider,
 * and tells listeners and the menu system when it changes. It also wraps a native object whose
 * handle supplies the device language. OnCreate builds that native object and then runs
 * InitLanguage, which picks a language without raising any events; later calls to SetLanguage run
 * the full change sequence. Text lookups go through the LocalizationFormatterComponent in
 * LocalizationManager.MainLanguage, which both setters update. Dispose releases the native handle
 * once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[Component("Game Definition/Localization", true)]
	public class LocalizationComponent : Component, IDisposable, INativeReference, IFastAccess
	{
		/// <summary>
		/// Async listeners get only the new culture; SetLanguage starts each one and does not await
		/// the task it returns.
		/// </summary>
		internal delegate Task LanguageChangedAsyncHandler(Culture newCulture);

		public delegate void LanguageChangedHandler(Culture? from, Culture to);

		private LanguageChangedHandler m_LanguageChangedHandler;

		private LanguageChangedHandler m_LanguagePostChangedHandler;

		private LanguageChangedAsyncHandler m_LanguageChangedAsyncHandler;

		private Culture m_Culture;

		private bool m_InitLanguage;

		private bool m_ForceLanguageInternal;

		/// <summary>
		/// Set only after InitLanguage's silent first choice, so a SetLanguage made before that
		/// reports no previous culture.
		/// </summary>
		private bool m_IsInitDone;

		private IDataProvider m_DataProvider;

		public event LanguageChangedHandler LanguageChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				m_LanguageChangedHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				m_LanguageChangedHandler -= value;
			}
		}

		internal event LanguageChangedHandler PostLanguageChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				m_LanguagePostChangedHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				m_LanguagePostChangedHandler -= value;
			}
		}

		internal event LanguageChangedAsyncHandler LanguageChangedAsync
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				m_LanguageChangedAsyncHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				m_LanguageChangedAsyncHandler -= value;
			}
		}

		public LanguageInfo Language
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetLanguage(value);
			}
		}

		public Culture Culture
		{
			get { return m_Culture; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				m_Culture = value;
			}
		}

		public bool LanguagePromptNeeded
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public bool DefaultArgumentsPassingIsDictionary
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public bool MustFormatArguments
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		/// <summary>
		/// Must be set before OnCreate for InitLanguage to read a saved language; while it is null,
		/// nothing is read or saved.
		/// </summary>
		public IDataProvider DataProvider
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_DataProvider = value;
			}
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void LocalizationComponent_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr LocalizationComponent_Construct();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr LocalizationComponent_GetDeviceLanguageName(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocalizationComponent()
			: base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			base.OnCreate();
			// The native object must exist first, because InitLanguage may read
			// DeviceLanguageName, which passes the native handle to native code.
			ConstructNative();
			InitLanguage();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InitLanguage()
		{
			// The flag is raised before any work, so a second call does nothing, even if the first
			// one failed below.
			if (m_InitLanguage)
				return;
			m_InitLanguage = true;
			// The language saved last time, else the device's, else English.
			string saved = m_DataProvider?.Get(LanguageKey)?.ToString();
			// Example: with nothing saved and a device name of "fr-CA", the lookup tries "fr-CA",
			// then "fr", and takes English when the list has neither.
			LanguageInfo language = FindLanguage(saved) ?? FindLanguage(DeviceLanguageName) ?? LanguageInfo.English;
			// The prompt is wanted whenever no saved language matched, even when the device
			// language was found.
			LanguagePromptNeeded = FindLanguage(saved) == null;
			SilentlySetLanguage(language);
			m_IsInitDone = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearForcedLanguage()
		{
			m_ForceLanguageInternal = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetForcedLanguage(LanguageInfo lang)
		{
			// Forced with saveChange false, so the forced language is not written to the data
			// provider and the saved choice survives to the next start.
			m_ForceLanguageInternal = true;
			SetLanguage(lang, true, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLanguage(string languageCode, bool forceUpdate = false)
		{
			// A code that names no language changes nothing.
			SetLanguage(FindLanguage(languageCode), forceUpdate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLanguage(LanguageInfo lang, bool forceUpdate = false, bool saveChange = true)
		{
			if (lang == null)
				return;
			// Without forceUpdate, choosing the language already shown raises nothing and saves
			// nothing.
			if (!forceUpdate && m_Culture.Language == lang)
				return;
			// Listeners get null as the previous culture until initialization is done, or while no
			// language has been set yet.
			Culture? from = m_IsInitDone && m_Culture.Language != null ? m_Culture : (Culture?)null;
			Culture = new Culture(lang);
			LocalizationManager.MainLanguage = lang;
			if (saveChange && m_DataProvider != null)
				m_DataProvider.Set(LanguageKey, lang.LanguageCode);
			// The culture and main language are updated before any listener runs, so handlers that
			// look up text already get the new language. The public handlers run before the
			// culture-changed notice, and the internal post-change handlers run after it.
			SetMenuManagerLanguageThreadSafe(lang.LanguageCode);
			m_LanguageChangedHandler?.Invoke(from, m_Culture);
			Languages.RaiseCultureChanged(from, m_Culture);
			m_LanguagePostChangedHandler?.Invoke(from, m_Culture);
			// Each async handler is called in turn and its task is dropped, so it runs
			// synchronously up to its first await and finishes later without SetLanguage waiting.
			if (m_LanguageChangedAsyncHandler != null)
				foreach (LanguageChangedAsyncHandler handler in m_LanguageChangedAsyncHandler.GetInvocationList())
					handler(m_Culture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SilentlySetLanguage(string languageCode)
		{
			// An unknown code becomes null and so changes nothing.
			SilentlySetLanguage(FindLanguage(languageCode));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SilentlySetLanguage(LanguageInfo lang)
		{
			// The language changes with no handler told and nothing saved.
			if (lang == null)
				return;
			Culture = new Culture(lang);
			LocalizationManager.MainLanguage = lang;
		}

		/// <summary>
		/// The key under which the data provider keeps the chosen language's code.
		/// </summary>
		public const string LanguageKey = "Language";

		/// <summary>
		/// The language of the device, as the native side names it ("fr-CA", "en", ...).
		/// </summary>
		public string DeviceLanguageName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Marshal.PtrToStringAnsi(LocalizationComponent_GetDeviceLanguageName(self)); }
		}

		/// <summary>
		/// The text of the key in the language shown, from the string tables of the game
		/// definition's formatter; null when no table holds it.
		/// </summary>
		public string GetTextLocalizedValueForKey(string key)
		{
			return GetTextLocalizedValueForKey(key, null);
		}

		/// <summary>
		/// The text of the key with the arguments in its places {0}, {1}...; defaultValue when no
		/// table holds the key.
		/// </summary>
		public string GetTextLocalizedValueForKey(string key, string defaultValue, params object[] arguments)
		{
			var formatter = GameApplication.Instance?.GameDefinition?.GetComponent<LocalizationFormatterComponent>();
			// The key is parsed as a full id, "table:string". With no application, game definition
			// or formatter, the text is null and the default is returned.
			string text = formatter?.GetString(new LocId(key), LocalizationManager.MainLanguage);
			if (text == null)
				return defaultValue;
			// Formats only when arguments are given: "Score: {0}" with 5 gives "Score: 5". A text
			// whose placeholders don't fit the arguments makes string.Format throw.
			return arguments == null || arguments.Length == 0 ? text : string.Format(text, arguments);
		}

		/// <summary>
		/// The language of code (its exact code first, then its language part: "fr-BE" is French),
		/// or null when it names none.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static LanguageInfo FindLanguage(string code)
		{
			if (string.IsNullOrEmpty(code))
				return null;
			// Case does not count, so "FR" finds "fr".
			LanguageInfo language = LanguageInfo.Languages.Find(l => string.Equals(l.LanguageCode, code, StringComparison.OrdinalIgnoreCase));
			int dash = code.IndexOf('-');
			// Only the text before the first dash is retried, so "zh-Hant-TW" falls straight to
			// "zh"; a code that starts with a dash gives null.
			return language ?? (dash > 0 ? FindLanguage(code.Substring(0, dash)) : null);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetMenuManagerLanguageThreadSafe(string language)
		{
			MenuManager menuManager = GameApplication.Instance?.FindSystem<MenuManager>();
			if (menuManager == null)
				return;
			GameApplication application = GameApplication.Instance;
			// On the application thread the menu changes at once; from any other thread the call
			// is posted to the application's context and runs later.
			if (application.GameApplicationThread == System.Threading.Thread.CurrentThread)
				menuManager.SetLanguage(language);
			else
				application.Context.Post(delegate { menuManager.SetLanguage(language); }, null);
		}

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self; }
		}

		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{ m_Disposing += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{ m_Disposing -= value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			if (disposed)
				return;
			// Listeners run before the handle is released, so they can still use it.
			m_Disposing?.Invoke();
			disposed = true;
			// A handle given with autoDestroy false is left for its owner to free. The handle is
			// zeroed either way, and the disposed flag makes later calls return at once.
			if (autoDestroy && self != IntPtr.Zero)
				LocalizationComponent_Destruct(self);
			self = IntPtr.Zero;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose2(true);
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			CloseHandle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			InitSelf(LocalizationComponent_Construct());
		}

		[TemplateIgnore(true)]
		private IntPtr self;

		private static readonly Dictionary<string, object> emptyDict = new Dictionary<string, object>();

		private static readonly string[] emptyArray = new string[]
		{
		};

		private bool autoDestroy;

		private bool disposed;

		private Action m_Disposing;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static LocalizationComponent()
		{
		}
	}
}
