/*
 * Turns localized ids into text for a language by reading per-language JSON string tables from
 * assets. A table is loaded the first time one of its strings is asked for, and it stays in a
 * per-language cache until ClearCache or CleanTables drops it. Ids are first mapped through an
 * optional remap file read in OnCreate, and a miss can fall back to the default language. Ids that
 * found no text are collected, and listeners hear of each newly loaded table.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class LocalizationFormatterComponent : Component, IFastAccess
	{
		public delegate void StringTableChangedHandler(LanguageInfo lang, StringTable table);

		public const string LocalizationLogCategory = "Localization";

		public const string LocFileExtension = ".json";

		public const char AutoLineFeed = '\u0011';

		private StringTableChangedHandler m_StringTableChangedHandler;

		private Dictionary<LanguageInfo, List<StringTable>> mTables;

		/// <summary>
		/// Ids, after remapping, for which GetString found no text; only ClearCache empties this
		/// set.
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
		/// Keys match by LocId's default struct equality, which compares every field, so an id
		/// carrying format flags does not match a plain parsed one.
		/// </summary>
		private Dictionary<LocId, LocId> remapDictionary;

		private string[,] gameswfHtmlCodes;

		private string m_NumberedStringSeparator;

		public event StringTableChangedHandler StringTableChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				m_StringTableChangedHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				m_StringTableChangedHandler -= value;
			}
		}

		public Dictionary<string, Ixtarex.Engine.Text.Font> Fonts
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected set;
		}

		public bool DisableFormating
		{
			get { return mDisableFormating; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mDisableFormating = value;
			}
		}

		[Folder]
		public string TablesLocation
		{
			get { return m_TablesLocation; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_TablesLocation = value;
			}
		}

		public List<string> SupportedLanguages
		{
			get { return m_SupportedLanguages; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_SupportedLanguages = value;
			}
		}

		public bool ReturnsDefaultLanguageOnNotLocalized
		{
			get { return mReturnDefaultLanguageOnNotLocalized; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mReturnDefaultLanguageOnNotLocalized = value;
			}
		}

		[Browsable(false)]
		[TemplateIgnore(true)]
		public LanguageInfo DefaultLanguage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mDefaultCulture.Language ?? LocalizationComponent.FindLanguage(DefaultLanguageCode) ?? LanguageInfo.English; }
		}

		[Browsable(false)]
		[TemplateIgnore(true)]
		public Culture DefaultCulture
		{
			get { return mDefaultCulture; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mDefaultCulture = value;
			}
		}

		public string RemapFileName
		{
			get { return m_RemapFileName; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_RemapFileName = value;
			}
		}

		public string NumberedStringSeparator
		{
			get { return m_NumberedStringSeparator; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_NumberedStringSeparator = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			base.OnCreate();
			// The supported codes go to LanguageInfo.UpdateLanguages before fonts and remaps load;
			// with no list set, that call is skipped.
			if (m_SupportedLanguages != null)
				LanguageInfo.UpdateLanguages(m_SupportedLanguages);
			LoadFonts();
			ReloadRemap();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReloadRemap()
		{
			// The remap file is one JSON object from full id to full id.
			remapDictionary.Clear();
			// Example: an entry "old:title": "menu:title" sends requests for old:title to table
			// menu. A missing or unnamed file leaves the map empty.
			JObject remap = ReadJson(m_RemapFileName);
			if (remap == null)
				return;
			foreach (JProperty entry in remap.Properties())
				remapDictionary[new LocId(entry.Name)] = new LocId((string)entry.Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearCache()
		{
			// Both caches are emptied together, so tables reload from their files on next use and
			// missed ids are collected afresh.
			mTables.Clear();
			mInvalidLocIds.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CleanTables(LanguageInfo currentlyUsedLanguage)
		{
			// Only the tables of the language in use, and of the default one it falls back on, stay.
			foreach (LanguageInfo language in new List<LanguageInfo>(mTables.Keys))
				if (language != currentlyUsedLanguage && language != DefaultLanguage)
					mTables.Remove(language);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadFonts()
		{
			// The fonts come with the assets; none is named until a font file is loaded.
			Fonts = m_Fonts;
		}

		/// <summary>
		/// The text of id in language: the id is remapped first, its table is loaded from
		/// TablesLocation/&lt;language code&gt;/&lt;table id&gt;.json the first time it is asked
		/// for, and a text the language lacks is taken from the default language when
		/// ReturnsDefaultLanguageOnNotLocalized is set. Null when no table holds it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetString(LocId id, LanguageInfo language)
		{
			LocId remapped;
			// Remapping is a single step: a remapped id is not remapped again.
			if (remapDictionary.TryGetValue(id, out remapped))
				id = remapped;
			if (!id.Valid || language == null)
				return null;

			string text = GetTable(language, id.TableId)?.GetString(id.StringId);
			// The fallback is tried only when enabled and the language is not already the default.
			// For example, with "menu:play" missing in French, the default language's table menu
			// is read next.
			if (text == null && mReturnDefaultLanguageOnNotLocalized && language != DefaultLanguage)
				text = GetTable(DefaultLanguage, id.TableId)?.GetString(id.StringId);
			if (text == null)
				mInvalidLocIds.Add(id);
			return text;
		}

		/// <summary>
		/// The table tableId of language, loaded on first use; null when there is no such file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StringTable GetTable(LanguageInfo language, string tableId)
		{
			List<StringTable> tables;
			// The language's list is created even when the file turns out to be missing.
			if (!mTables.TryGetValue(language, out tables))
				mTables[language] = tables = new List<StringTable>();
			StringTable table = tables.Find(t => t.TableId == tableId);
			if (table != null)
				return table;

			// A missing file is not cached, so each later request for that table opens the asset
			// again; an id with no table looks for a file named just ".json".
			JObject strings = ReadJson(System.IO.Path.Combine(m_TablesLocation ?? string.Empty, language.LanguageCode, tableId + LocFileExtension));
			if (strings == null)
				return null;
			table = new StringTable { TableId = tableId, StringMap = new Dictionary<string, string>() };
			foreach (JProperty entry in strings.Properties())
				table.StringMap[entry.Name] = (string)entry.Value;
			tables.Add(table);
			// Raised only for a table read just now, not for cache hits.
			m_StringTableChangedHandler?.Invoke(language, table);
			return table;
		}

		/// <summary>
		/// The JSON object of an asset file, or null when the file is not there.
		/// </summary>
		private static JObject ReadJson(string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			using (var stream = new TalrolinStream(path, TalrolinStream_private.LocationType.Asset, TalrolinStream_private.OpenMode.Read))
			{
				// A file that cannot be opened or read counts as missing; text that is not a JSON
				// object makes JObject.Parse throw.
				if (!stream.IsOpen || !stream.CanRead)
					return null;
				using (var reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8))
					return JObject.Parse(reader.ReadToEnd());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LocalizationFormatterComponent()
			: base()
		{
			mTables = new Dictionary<LanguageInfo, List<StringTable>>();
			mInvalidLocIds = new HashSet<LocId>();
			m_Fonts = new Dictionary<string, Ixtarex.Engine.Text.Font>();
			remapDictionary = new Dictionary<LocId, LocId>();
			// Numbered strings use "_" unless the separator is set.
			m_NumberedStringSeparator = "_";
		}

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
