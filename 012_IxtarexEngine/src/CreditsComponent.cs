/*
 * Defines the engine's localization data and the credits UI component. LanguageInfo builds a fixed
 * catalog of languages in its static constructor, each with number separators, text direction,
 * alignment and a chain of GrammaticalRules that rewrite punctuation spacing. Culture pairs a
 * LanguageInfo with an optional country code and resolves a System.Globalization.CultureInfo
 * through the shared CultureManager. CultureManager loads every .NET culture once, keyed
 * case-insensitively, and falls back from a full code to its language part before logging a miss.
 * Culture(string) walks LanguageInfo.Languages, so it relies on that catalog being built first,
 * which the static constructor guarantees on first access.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
/// <summary>
/// Exception type carrying only a message and an optional inner exception; it adds no state of its
/// own.
/// </summary>
public class HtmlException : Exception
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HtmlException()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HtmlException(string message) : base(message)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HtmlException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

/// <summary>
/// The component's four configuration properties are write-only. Each setter stores into its
/// private field declared at the end of the class, and nothing shown here reads those fields back.
/// </summary>
[Component("UI/Credits", false)]
public class CreditsComponent : Component, IFastAccess
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  public override void OnStart()
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void ReadLocalizationTable(List<string> lines, Dictionary<string, object> formatParams)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void ReadHtmlFile(List<string> lines, Dictionary<string, object> formatParams)
  {
  }

  private static Dictionary<FastTokenKey, int> __FastAccessMap;
  public string CreditsTableId { [MethodImpl(MethodImplOptions.NoInlining)] set { _creditsTableId = value; } }
  public string CreditsHtmlFile { [MethodImpl(MethodImplOptions.NoInlining)] set { _creditsHtmlFile = value; } }
  public bool ReadCreditsHtmlFile { [MethodImpl(MethodImplOptions.NoInlining)] set { _readCreditsHtmlFile = value; } }
  public bool ReadCreditsTableId { [MethodImpl(MethodImplOptions.NoInlining)] set { _readCreditsTableId = value; } }
  [MethodImpl(MethodImplOptions.NoInlining)]
  public CreditsComponent()
  {
  }
  /// <summary>
  /// Explicit IFastAccess entry point. Its body is empty, so calls through the interface have no
  /// effect on the component's fields.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)] void IFastAccess.SetFastValue(int token, int level, object value) {
   }
  string _creditsTableId;
  string _creditsHtmlFile;
  bool _readCreditsHtmlFile;
  bool _readCreditsTableId;
}

    /// <summary>
    /// Holds one shared slot each for a Thai Buddhist and an Umm al-Qura calendar. They are public
    /// mutable static fields, and the static constructor assigns neither of them.
    /// </summary>
    public static class Calendars
    {
        public static System.Globalization.ThaiBuddhistCalendar ThaiBuddhistCalendar;
        public static System.Globalization.UmAlQuraCalendar UmAlQuraCalendar;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Calendars()
        {
        }
    }

    public partial struct Culture : IComparable<Culture>, IComparable
    {
        // Variables

        public const string InvariantCountry = "IV";

        /// <summary>
        /// A Culture is a value type, so default(Culture) has a null language, country, code and
        /// CultureInfo. Its fields are filled only by the two constructors below or by the setters.
        /// </summary>
        private Engine.LanguageInfo _Language;
        public LanguageInfo Language
        {
            get { return _Language; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Language = value; }
        }

        private string _Country;
        public string Country
        {
            get { return _Country; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Country = value; }
        }

        private System.Globalization.CultureInfo _CultureInfo;
        public System.Globalization.CultureInfo CultureInfo
        {
            get { return _CultureInfo; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _CultureInfo = value; }
        }

        /// <summary>
        /// Get-only auto-property, so only the constructors can assign it. It is the key used both
        /// for CultureInfo lookup and for ordering.
        /// </summary>
        public string CultureCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Culture(LanguageInfo language, string country = null, System.Globalization.CultureInfo info = null) : this()
        {
            _Language = language;
            _Country = country;
            // Builds the code from the language and country. For example, French with country "BE"
            // gives "fr-BE", and French with a null or empty country gives "fr". A null language
            // leaves the code null.
            CultureCode = language == null ? null : string.IsNullOrEmpty(country) ? language.LanguageCode : language.LanguageCode + "-" + country;
            // An explicit CultureInfo wins. Otherwise the code is resolved, and a null code
            // resolves to null without any error being logged.
            _CultureInfo = info ?? CultureManager.Instance.GetCultureInfo(CultureCode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Culture(string cultureCode) : this()
        {
            // The language is the longest known code that starts the culture code ("fr-CA" is
            // Canadian French, "fr-BE" French of country BE); what follows it is the country.
            LanguageInfo language = null;
            foreach (LanguageInfo candidate in LanguageInfo.Languages)
            {
                string code = candidate.LanguageCode;
                // A null cultureCode skips every candidate, so the language stays null, the
                // country stays unset, and the CultureInfo resolves to null. The empty code of
                // LanguageInfo.Any can never be in the list, so it is also never a candidate.
                if (string.IsNullOrEmpty(code) || cultureCode == null)
                    continue;
                // Matches either the whole code or the code followed by a dash, ignoring case.
                // This keeps "pt" from matching "ptx" while still letting "EN-us" match "en" and
                // "en-US".
                bool starts = string.Equals(cultureCode, code, StringComparison.OrdinalIgnoreCase)
                    || cultureCode.StartsWith(code + "-", StringComparison.OrdinalIgnoreCase);
                // Keeps the longest match. For "en-GB", "en" matches first and is then replaced by
                // "en-GB" because 5 > 2.
                if (starts && (language == null || code.Length > language.LanguageCode.Length))
                    language = candidate;
            }
            _Language = language;
            // When the whole input is the language code, no country is set. For "fr-BE", the
            // language is "fr" (length 2), so the country is the substring from index 3, "BE".
            if (language != null && cultureCode.Length > language.LanguageCode.Length)
                _Country = cultureCode.Substring(language.LanguageCode.Length + 1);
            // The code is stored exactly as given, including its case, not rebuilt from the
            // matched language.
            CultureCode = cultureCode;
            _CultureInfo = CultureManager.Instance.GetCultureInfo(cultureCode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(Culture other)
        {
            // Orders by the culture code alone, ordinally and case-sensitively.
            // String.CompareOrdinal places a null code before any non-null one, so default
            // cultures sort first.
            return string.CompareOrdinal(CultureCode, other.CultureCode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        int IComparable.CompareTo(object obj)
        {
            // Anything that is not a boxed Culture, including null, compares as smaller than this
            // culture.
            return obj is Culture other ? CompareTo(other) : 1;
        }
    }

    public class CultureManager
    {

        /// <summary>
        /// When non-null, this overrides the static default instance returned by Instance. Only the
        /// private Manager setter assigns it.
        /// </summary>
        private static CultureManager _Manager;
        private static readonly CultureManager _Instance;
        private static CultureManager Manager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Manager = value; }
        }

        /// <summary>
        /// Returns the override if one is set, otherwise the instance created by the static
        /// constructor.
        /// </summary>
        public static CultureManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Manager ?? _Instance; }
        }

        /// <summary>
        /// Culture codes are stored as strings in a <see cref="Dictionary{TKey, TValue}"/>.
        /// </summary>
        /// <value>The cultures.</value>
        private Dictionary<string, System.Globalization.CultureInfo> Cultures;
        /// <summary>
        /// Records each code that has already been reported, ignoring case, so a missing culture is
        /// logged once no matter how often it is requested.
        /// </summary>
        private HashSet<string> NotFoundCultures; // HashSet to avoid getting multiple logs for cultures not existing in the core

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        private CultureManager()
        {
            // Both collections must exist before LoadAllCultures runs, because it writes into
            // Cultures. They compare ignoring case, so "FR-ca" finds "fr-CA".
            Cultures = new Dictionary<string, System.Globalization.CultureInfo>(StringComparer.OrdinalIgnoreCase);
            NotFoundCultures = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Loads the full culture list once per manager. Later lookups are only dictionary
            // reads.
            LoadAllCultures();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static CultureManager()
        {
            // Runs once per application domain, before the first use of Instance.
            _Instance = new CultureManager();
        }

        #endregion

        /// <summary>
        /// Loads all known cultures into Cultures.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadAllCultures()
        {
            foreach (System.Globalization.CultureInfo info in System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures))
            {
                // Skips the invariant culture, whose name is empty. An empty key would never be
                // looked up anyway, because GetCultureInfo returns early on empty input.
                if (!string.IsNullOrEmpty(info.Name))
                    Cultures[info.Name] = info;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrintError(string cultureCode)
        {
            // HashSet.Add returns false for a code already reported, so the message is written
            // only the first time. A null code is stored as the empty string, so repeated null
            // reports also collapse into one.
            if (NotFoundCultures.Add(cultureCode ?? string.Empty))
                Console.Error.WriteLine("Culture not found: " + cultureCode);
        }

        /// <summary>
        /// The culture of code, else that of its language alone, else null (reported once).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Globalization.CultureInfo GetCultureInfo(string cultureCode)
        {
            // Null or empty input returns null before any lookup or logging.
            if (string.IsNullOrEmpty(cultureCode))
                return null;
            System.Globalization.CultureInfo info;
            if (Cultures.TryGetValue(cultureCode, out info))
                return info;
            // Falls back to the part before the first dash. For example, an unknown "fr-XX"
            // returns the "fr" culture. The dash > 0 test skips codes that start with a dash,
            // which would leave an empty prefix.
            int dash = cultureCode.IndexOf('-');
            if (dash > 0 && Cultures.TryGetValue(cultureCode.Substring(0, dash), out info))
                return info;
            // Reached only when both the full code and its prefix are unknown.
            PrintError(cultureCode);
            return null;
        }
    }

    public partial class GrammaticalRules : IEnumerable<IGramticalRule>, System.Collections.IEnumerable
    {
        /// <summary>
        /// An ordered list of text rules. Implementing IEnumerable together with the Add method
        /// lets callers fill it with collection-initializer syntax, as the LanguageInfo constructor
        /// does.
        /// </summary>
        private List<IGramticalRule> _Rules;
        public List<IGramticalRule> Rules
        {
            get { return _Rules; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Rules = value ?? new List<IGramticalRule>(); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(IGramticalRule rule)
        {
            _Rules.Add(rule);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GrammaticalRules()
        {
            _Rules = new List<IGramticalRule>();
        }

        /// <summary>
        /// The text with every rule applied, in the order they were added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Apply(string text)
        {
            // Each rule receives the output of the rule before it, so the order of the list
            // matters. An empty list returns the text unchanged.
            foreach (IGramticalRule rule in _Rules)
                text = rule.Apply(text);
            return text;
        }

        public IEnumerator<IGramticalRule> GetEnumerator()
        {
            return _Rules.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _Rules.GetEnumerator();
        }
    }

    public class FrenchNonBreakingSpaceGrammaticalRule : IGramticalRule
    {
        /// <summary>
        /// Matches one whitespace character followed by one character from the class. For example,
        /// "Quoi ?" has a match on the space and the question mark.
        /// </summary>
        public const string Pattern = @"\s[!?:;%$-+]";


        /// <summary>
        /// A single shared instance, built once in the static constructor and reused by every Apply
        /// call.
        /// </summary>
        private static System.Text.RegularExpressions.Regex Regex;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FrenchNonBreakingSpaceGrammaticalRule()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static FrenchNonBreakingSpaceGrammaticalRule()
        {
            Regex = new System.Text.RegularExpressions.Regex(Pattern);
        }

        /// <summary>
        /// The space before each matched mark becomes a non-breaking one, so the mark never starts
        /// a line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Apply(string text)
        {
            // Each match is a whitespace character plus a mark. Substring(1) keeps the mark and
            // drops the whitespace, so "Quoi ?" becomes "Quoi" + NBSP + "?". Because \s also
            // matches a non-breaking space, running the rule again produces the same text.
            return text == null ? null : Regex.Replace(text, match => LanguageInfo.NBSP + match.Value.Substring(1));
        }
    }

    public class CanadianFrenchNonBreakingSpaceGrammaticalRule : IGramticalRule
    {
        /// <summary>
        /// A shorter class than the French rule: it has no "!", "?" or ";" listed. For example,
        /// "Oui !" is left unchanged, while "Total : 5 $" has both spaces replaced.
        /// </summary>
        public const string Pattern = @"\s[:%$-+]";


        private static System.Text.RegularExpressions.Regex Regex;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CanadianFrenchNonBreakingSpaceGrammaticalRule()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static CanadianFrenchNonBreakingSpaceGrammaticalRule()
        {
            Regex = new System.Text.RegularExpressions.Regex(Pattern);
        }

        /// <summary>
        /// The space before each matched mark becomes a non-breaking one, so the mark never starts
        /// a line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Apply(string text)
        {
            // Uses the same replacement as the French rule: whitespace is swapped for
            // LanguageInfo.NBSP and the matched mark is kept.
            return text == null ? null : Regex.Replace(text, match => LanguageInfo.NBSP + match.Value.Substring(1));
        }
    }

    public class ChineseCommaAndExclamationMarkGrammaticalRule : IGramticalRule
    {
        /// <summary>
        /// Full-width forms that replace the ASCII comma and exclamation mark in Apply.
        /// </summary>
        public const char Comma = '，';
        public const char ExclamationMark = '！';
        /// <summary>
        /// Same class as the French rule. Because Apply converts "!" to its full-width form before
        /// matching, the "!" in this class can no longer match anything.
        /// </summary>
        public const string Pattern = @"\s[!?:;%$-+]";


        private static System.Text.RegularExpressions.Regex Regex;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChineseCommaAndExclamationMarkGrammaticalRule()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ChineseCommaAndExclamationMarkGrammaticalRule()
        {
            Regex = new System.Text.RegularExpressions.Regex(Pattern);
        }

        /// <summary>
        /// Commas and exclamation marks become their full-width forms, and the space before the
        /// other marks a non-breaking one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Apply(string text)
        {
            if (text == null)
                return null;
            // The conversion runs before the regex. For example, "你好, 世界!" becomes "你好， 世界！"; the
            // space after the comma stays, because the pattern only looks at whitespace before a
            // mark.
            text = text.Replace(',', Comma).Replace('!', ExclamationMark);
            // Whatever marks remain, such as "?" or ":", get a non-breaking space in place of the
            // whitespace before them.
            return Regex.Replace(text, match => LanguageInfo.NBSP + match.Value.Substring(1));
        }
    }

    public class ThaiNonBreakingSpaceBeforeMaiyamokRule : IGramticalRule
    {
        /// <summary>
        /// One whitespace character followed by the Thai repetition mark that the class name refers
        /// to.
        /// </summary>
        public const string Pattern = @"\s[ๆ]";


        private static System.Text.RegularExpressions.Regex Regex;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThaiNonBreakingSpaceBeforeMaiyamokRule()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ThaiNonBreakingSpaceBeforeMaiyamokRule()
        {
            Regex = new System.Text.RegularExpressions.Regex(Pattern);
        }

        /// <summary>
        /// The space before each matched mark becomes a non-breaking one, so the mark never starts
        /// a line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Apply(string text)
        {
            // Same replacement as the other non-breaking-space rules: the whitespace before the
            // mark becomes NBSP.
            return text == null ? null : Regex.Replace(text, match => LanguageInfo.NBSP + match.Value.Substring(1));
        }
    }

    public class ThaiForeignWordsGrammaticalRule : IGramticalRule
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThaiForeignWordsGrammaticalRule()
        {
        }

        /// <summary>
        /// Thai text is left as written: foreign words keep their own spacing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Apply(string text)
        {
            // Returns its input as is. In Thai's rule list it runs second, so it passes the first
            // rule's output through untouched.
            return text;
        }
    }

    /// <summary>
    /// A plain holder for two code-point bounds and a block label. No validation is done, so the
    /// begin value may exceed the end value.
    /// </summary>
    public class UnicodeRange
    {
        private int _UnicodeBegin;
        public int UnicodeBegin
        {
            get { return _UnicodeBegin; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _UnicodeBegin = value; }
        }
        private int _UnicodeEnd;
        public int UnicodeEnd
        {
            get { return _UnicodeEnd; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _UnicodeEnd = value; }
        }
        private string _BlockName;
        public string BlockName
        {
            get { return _BlockName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _BlockName = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnicodeRange()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnicodeRange(int begin, int end, string blockName = "")
        {
            _UnicodeBegin = begin;
            _UnicodeEnd = end;
            // The block name defaults to an empty string rather than null when it is left out.
            _BlockName = blockName;
        }
    }

    /// <summary>
    /// The debugger shows a language by its English name. All shared instances are created in the
    /// static constructor, and the private constructors prevent any others.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Language={Exonym}")]
    public class LanguageInfo
    {
        #region statics

        /// <summary>
        /// A public mutable static field, not a constant. The grammatical rules read it at each
        /// Apply, so reassigning it changes their output.
        /// </summary>
        public static string NBSP = "\u00A0";  // Non-breaking space

        /// <summary>
        /// Any and Currencies are created with the others but are not placed in Languages. As a
        /// result, UpdateLanguages and Culture(string) never see them, and their LanguageIndex
        /// keeps its default of 0.
        /// </summary>
        public static LanguageInfo Any;
        public static LanguageInfo Currencies;
        public static LanguageInfo English;
        public static LanguageInfo French;
        public static LanguageInfo German;
        public static LanguageInfo Italian;
        public static LanguageInfo Spanish;

        public static LanguageInfo Japanese;
        public static LanguageInfo Korean;
        public static LanguageInfo ChineseSimplifiedMandarin;

        public static LanguageInfo Portuguese;
        public static LanguageInfo Russian;
        public static LanguageInfo Turkish;
        public static LanguageInfo ArabicModernStandard;
        public static LanguageInfo Thai;
        public static LanguageInfo Indonesian;
        public static LanguageInfo Vietnamese;
        public static LanguageInfo ChineseTraditionalCantonese;

        public static LanguageInfo Dutch;

        public static LanguageInfo AmericanEnglish;
        public static LanguageInfo AustralianEnglish;
        public static LanguageInfo BritishEnglish;
        public static LanguageInfo CanadianFrench;
        public static LanguageInfo FranceFrench;
        public static LanguageInfo BrazilianPortuguese;
        public static LanguageInfo PortugalPortuguese;

        [Obsolete]
        public static LanguageInfo DefaultLanguage;

        /// <summary>
        /// The catalog searched by Culture(string) and updated by UpdateLanguages. Each entry's
        /// position equals its LanguageIndex.
        /// </summary>
        public static List<LanguageInfo> Languages;

        #endregion

        #region Properties

        private string _Exonym;
        public string Exonym
        {
            get { return _Exonym; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Exonym = value; }
        }
        private string _Endonym;
        public string Endonym
        {
            get { return _Endonym; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Endonym = value; }
        }
        private string _LanguageCode;
        public string LanguageCode
        {
            get { return _LanguageCode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _LanguageCode = value; }
        }
        /// <summary>
        /// The language code's first two letters ("fr" of "fr-CA").
        /// </summary>
        public string TwoLetterCode => LanguageCode == null || LanguageCode.Length < 2 ? LanguageCode : LanguageCode.Substring(0, 2);
        /// <summary>
        /// Set only in the static constructor, to the language's position in Languages, from 0 for
        /// English to 23 for PortugalPortuguese.
        /// </summary>
        private int _LanguageIndex;
        public int LanguageIndex
        {
            get { return _LanguageIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _LanguageIndex = value; }
        }
        private List<UnicodeRange> _UnicodeRanges;
        /// <summary>
        /// Unicode ranges of specific writing systems for identifying unicode blocks of a certain language. Will be used to generate Font ranges.
        /// </summary>
        public List<UnicodeRange> UnicodeRanges
        {
            get { return _UnicodeRanges; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _UnicodeRanges = value; }
        }
        /// <summary>
        /// Every language built by these constructors starts at 9999, and none of the static
        /// instances override it.
        /// </summary>
        private int _GroupNumbersAbove;
        public int GroupNumbersAbove
        {
            get { return _GroupNumbersAbove; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _GroupNumbersAbove = value; }
        }
        private double _GroupFloatNumbersAbove;
        public double GroupFloatNumbersAbove
        {
            get { return _GroupFloatNumbersAbove; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _GroupFloatNumbersAbove = value; }
        }
        private System.Globalization.NumberFormatInfo _DoubleNumberFormat;
        public System.Globalization.NumberFormatInfo DoubleNumberFormat
        {
            get { return _DoubleNumberFormat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _DoubleNumberFormat = value; }
        }
        /// <summary>
        /// Unlike DoubleNumberFormat, this copy has NumberDecimalDigits 0. With the standard "N"
        /// specifier, 1234567 shows as "1,234,567" in English and "1.234.567" in German, with no
        /// decimals.
        /// </summary>
        private System.Globalization.NumberFormatInfo _IntegerNumberFormat;
        public System.Globalization.NumberFormatInfo IntegerNumberFormat
        {
            get { return _IntegerNumberFormat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _IntegerNumberFormat = value; }
        }
        private string _NumberFormatTimeSeparator;
        public string NumberFormatTimeSeparator
        {
            get { return _NumberFormatTimeSeparator; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _NumberFormatTimeSeparator = value; }
        }
        private bool _Supported;
        public bool Supported
        {
            get { return _Supported; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Supported = value; }
        }
        private LocDirection _Direction;
        public LocDirection Direction
        {
            get { return _Direction; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Direction = value; }
        }
        private LocAlignment _Alignment;
        public LocAlignment Alignment
        {
            get { return _Alignment; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Alignment = value; }
        }
        /// <summary>
        /// Rules and NameRules start as separate empty chains for each instance. Only Rules is
        /// filled by the static constructor.
        /// </summary>
        private GrammaticalRules _Rules;
        public GrammaticalRules Rules
        {
            get { return _Rules; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Rules = value; }
        }
        private GrammaticalRules _NameRules;
        public GrammaticalRules NameRules
        {
            get { return _NameRules; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _NameRules = value; }
        }

        /// <summary>
        /// Builds a new LocParams on every read from the current alignment and direction, always
        /// with smart formatting.
        /// </summary>
        public LocParams DefaultLocParams
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new LocParams(_Alignment, _Direction, LocFormattingType.Smart); }
        }

        /// <summary>
        /// The code with its country: "en" alone reads "en-US", a code that names one stays as it is.
        /// </summary>
        public string ExpandedLanguageCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An unknown code is reported through CultureManager's one-time error log and
                // returned unchanged.
                System.Globalization.CultureInfo info = CultureManager.Instance.GetCultureInfo(_LanguageCode);
                // Only a neutral culture, one with a language but no region, is expanded. A
                // specific code such as "en-GB" is returned as stored.
                if (info == null || !info.IsNeutralCulture)
                    return _LanguageCode;
                // Asks .NET for the default specific culture of the neutral one. An empty result
                // falls back to the stored code.
                string specific = System.Globalization.CultureInfo.CreateSpecificCulture(info.Name).Name;
                return string.IsNullOrEmpty(specific) ? _LanguageCode : specific;
            }
        }

        /// <summary>
        /// DEPRECATED. Use Culture.CultureInfo instead.
        /// </summary>
        [Obsolete]
        public System.Globalization.CultureInfo CultureInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return CultureManager.Instance.GetCultureInfo(_LanguageCode); }
        }

        #endregion

        /// <summary>
        /// The default separators: "," for grouping, "." for decimals and ":" for time. Any and
        /// Currencies are built with these.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LanguageInfo()
            : this(",", ".", ":")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private LanguageInfo(string numberFormatGroupingSeparator, string numberFormatDecimalSeparator, string numberFormatTimeSeparator)
        {
            // Creates two separate NumberFormatInfo objects, so changing one format does not
            // affect the other. With the default two decimals and "N", 1234.5 shows as "1,234.50"
            // for English and "1.234,50" for German.
            _DoubleNumberFormat = new System.Globalization.NumberFormatInfo { NumberGroupSeparator = numberFormatGroupingSeparator, NumberDecimalSeparator = numberFormatDecimalSeparator };
            _IntegerNumberFormat = new System.Globalization.NumberFormatInfo { NumberGroupSeparator = numberFormatGroupingSeparator, NumberDecimalSeparator = numberFormatDecimalSeparator, NumberDecimalDigits = 0 };
            _NumberFormatTimeSeparator = numberFormatTimeSeparator;
            _UnicodeRanges = new List<UnicodeRange>();
            // Every language starts left-to-right and left-aligned. Only Arabic overrides both in
            // the static constructor.
            _Direction = LocDirection.LeftToRight;
            _Alignment = LocAlignment.Left;
            _Rules = new GrammaticalRules();
            _NameRules = new GrammaticalRules();
            _GroupNumbersAbove = 9999;
            _GroupFloatNumbersAbove = 9999;
        }

        /// <summary>
        /// Marks as supported the languages whose code is in the list, and no other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateLanguages(List<string> supportedLanguages)
        {
            // Rebuilds the flag of every catalog language from scratch, so languages missing from
            // a new list lose support. A null list clears all flags. List.Contains compares
            // exactly, so "fr" marks French but not "fr-CA" or "FR".
            foreach (LanguageInfo language in Languages)
                language.Supported = supportedLanguages != null && supportedLanguages.Contains(language.LanguageCode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static LanguageInfo()
        {
            Any = new LanguageInfo { Exonym = "Any", Endonym = "Any", LanguageCode = "" };
            Currencies = new LanguageInfo { Exonym = "Currencies", Endonym = "Currencies", LanguageCode = "currencies" };
            English = new LanguageInfo(",", ".", ":") { Exonym = "English", Endonym = "English", LanguageCode = "en" };
            // French and France French use a non-breaking space as the group separator, so 1234567
            // groups as "1 234 567" with non-breaking spaces.
            French = new LanguageInfo("\u00A0", ",", ":") { Exonym = "French", Endonym = "Français", LanguageCode = "fr", Rules = new GrammaticalRules { new FrenchNonBreakingSpaceGrammaticalRule() } };
            German = new LanguageInfo(".", ",", ":") { Exonym = "German", Endonym = "Deutsch", LanguageCode = "de" };
            Italian = new LanguageInfo(".", ",", ":") { Exonym = "Italian", Endonym = "Italiano", LanguageCode = "it" };
            Spanish = new LanguageInfo(".", ",", ":") { Exonym = "Spanish", Endonym = "Español", LanguageCode = "es" };
            Japanese = new LanguageInfo(",", ".", ":") { Exonym = "Japanese", Endonym = "日本語", LanguageCode = "ja" };
            Korean = new LanguageInfo(",", ".", ":") { Exonym = "Korean", Endonym = "한국어", LanguageCode = "ko" };
            // The two Chinese entries share the same rule class, but each gets its own
            // GrammaticalRules list.
            ChineseSimplifiedMandarin = new LanguageInfo(",", ".", ":") { Exonym = "Chinese (Simplified)", Endonym = "简体中文", LanguageCode = "zh-Hans", Rules = new GrammaticalRules { new ChineseCommaAndExclamationMarkGrammaticalRule() } };
            Portuguese = new LanguageInfo(".", ",", ":") { Exonym = "Portuguese", Endonym = "Português", LanguageCode = "pt" };
            Russian = new LanguageInfo("\u00A0", ",", ":") { Exonym = "Russian", Endonym = "Русский", LanguageCode = "ru" };
            Turkish = new LanguageInfo(".", ",", ":") { Exonym = "Turkish", Endonym = "Türkçe", LanguageCode = "tr" };
            ArabicModernStandard = new LanguageInfo(",", ".", ":") { Exonym = "Arabic", Endonym = "العربية", LanguageCode = "ar", Direction = LocDirection.RightToLeft, Alignment = LocAlignment.Right };
            // Thai's chain runs the repetition-mark rule first, then the pass-through rule.
            Thai = new LanguageInfo(",", ".", ":") { Exonym = "Thai", Endonym = "ไทย", LanguageCode = "th", Rules = new GrammaticalRules { new ThaiNonBreakingSpaceBeforeMaiyamokRule(), new ThaiForeignWordsGrammaticalRule() } };
            Indonesian = new LanguageInfo(".", ",", ":") { Exonym = "Indonesian", Endonym = "Bahasa Indonesia", LanguageCode = "id" };
            Vietnamese = new LanguageInfo(".", ",", ":") { Exonym = "Vietnamese", Endonym = "Tiếng Việt", LanguageCode = "vi" };
            ChineseTraditionalCantonese = new LanguageInfo(",", ".", ":") { Exonym = "Chinese (Traditional)", Endonym = "繁體中文", LanguageCode = "zh-Hant", Rules = new GrammaticalRules { new ChineseCommaAndExclamationMarkGrammaticalRule() } };
            Dutch = new LanguageInfo(".", ",", ":") { Exonym = "Dutch", Endonym = "Nederlands", LanguageCode = "nl" };
            AmericanEnglish = new LanguageInfo(",", ".", ":") { Exonym = "American English", Endonym = "English (US)", LanguageCode = "en-US" };
            AustralianEnglish = new LanguageInfo(",", ".", ":") { Exonym = "Australian English", Endonym = "English (Australia)", LanguageCode = "en-AU" };
            BritishEnglish = new LanguageInfo(",", ".", ":") { Exonym = "British English", Endonym = "English (UK)", LanguageCode = "en-GB" };
            // Canadian French uses its own, shorter punctuation rule instead of the France French
            // one.
            CanadianFrench = new LanguageInfo("\u00A0", ",", ":") { Exonym = "Canadian French", Endonym = "Français (Canada)", LanguageCode = "fr-CA", Rules = new GrammaticalRules { new CanadianFrenchNonBreakingSpaceGrammaticalRule() } };
            FranceFrench = new LanguageInfo("\u00A0", ",", ":") { Exonym = "French (France)", Endonym = "Français (France)", LanguageCode = "fr-FR", Rules = new GrammaticalRules { new FrenchNonBreakingSpaceGrammaticalRule() } };
            BrazilianPortuguese = new LanguageInfo(".", ",", ":") { Exonym = "Brazilian Portuguese", Endonym = "Português (Brasil)", LanguageCode = "pt-BR" };
            PortugalPortuguese = new LanguageInfo("\u00A0", ",", ":") { Exonym = "Portuguese (Portugal)", Endonym = "Português (Portugal)", LanguageCode = "pt-PT" };
#pragma warning disable 612
            DefaultLanguage = English;
#pragma warning restore 612
            // This order fixes each LanguageIndex and the order in which Culture(string) tries
            // candidates. Ties are impossible, because only a strictly longer match replaces the
            // current one.
            Languages = new List<LanguageInfo>
            {
                English, French, German, Italian, Spanish, Japanese,
                Korean, ChineseSimplifiedMandarin, Portuguese, Russian, Turkish, ArabicModernStandard,
                Thai, Indonesian, Vietnamese, ChineseTraditionalCantonese, Dutch, AmericanEnglish,
                AustralianEnglish, BritishEnglish, CanadianFrench, FranceFrench, BrazilianPortuguese, PortugalPortuguese,
            };
            // Runs after the list is complete, so each index matches the language's final
            // position.
            for (int i = 0; i < Languages.Count; ++i)
                Languages[i].LanguageIndex = i;
        }
    }
}
