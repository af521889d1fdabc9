using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Owns the string tables per language, the fonts by name and a LocId remap.
	/// </summary>
	public class LocalizationFormatterComponent : Component, IFastAccess
	{
		public delegate void StringTableChangedHandler(LanguageInfo lang, StringTable table);

		public const string LocalizationLogCategory = "Localization";

		public const string LocFileExtension = ".json";

		/// <summary>
		/// This is a control character, not '\n' or '\r', so checks for those two never match it.
		/// </summary>
		public const char AutoLineFeed = '\u0011';

		private StringTableChangedHandler m_StringTableChangedHandler;

		/// <summary>
		/// Several tables can be held per language, so LanguageInfo must hash and compare
		/// consistently to act as the key.
		/// </summary>
		private Dictionary<LanguageInfo, List<StringTable>> mTables;

		/// <summary>
		/// LocId has no Equals of its own, so a key matches only when all its fields are equal,
		/// flags and Number included.
		/// </summary>
		private HashSet<LocId> mInvalidLocIds;

		private Dictionary<string, Ixtarex.Engine.Text.Font> m_Fonts;

		private bool mDisableFormating;

		private string m_TablesLocation;

		private List<string> m_SupportedLanguages;

		private bool mReturnDefaultLanguageOnNotLocalized;

		[TemplateIgnore(false)]
		private string DefaultLanguageCode;

		private Culture mDefaultCulture;

		private string m_RemapFileName;

		/// <summary>
		/// Maps one LocId to another, and the keys use the same field-wise equality as
		/// mInvalidLocIds.
		/// </summary>
		private Dictionary<LocId, LocId> remapDictionary;

		private string[,] gameswfHtmlCodes;

		private string m_NumberedStringSeparator;

		public event StringTableChangedHandler StringTableChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		/// <summary>
		/// Fonts are looked up by string name, and the setter is protected, so only this class or a
		/// subclass can replace the map.
		/// </summary>
		public Dictionary<string, Ixtarex.Engine.Text.Font> Fonts
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected set;
		}

		public bool DisableFormating
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[Folder]
		public string TablesLocation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public List<string> SupportedLanguages
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool ReturnsDefaultLanguageOnNotLocalized
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[Browsable(false)]
		[TemplateIgnore(true)]
		public LanguageInfo DefaultLanguage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[Browsable(false)]
		[TemplateIgnore(true)]
		public Culture DefaultCulture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string RemapFileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string NumberedStringSeparator
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReloadRemap()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearCache()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CleanTables(LanguageInfo currentlyUsedLanguage)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadFonts()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocalizationFormatterComponent()
			: base()
		{
		}

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
