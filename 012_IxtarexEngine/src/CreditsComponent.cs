using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
/// <summary>
/// Exception for HTML input, with the three usual exception constructors so it can carry a message
/// and an inner exception.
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

[Component("UI/Credits", false)]
public class CreditsComponent : Component, IFastAccess
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  public override void OnStart()
  {
  }

  /// <summary>
  /// Both readers take the same lines list and format parameters, so the credits screen gets the
  /// same kind of input from a localization table or an HTML file.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void ReadLocalizationTable(List<string> lines, Dictionary<string, object> formatParams)
  {
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void ReadHtmlFile(List<string> lines, Dictionary<string, object> formatParams)
  {
  }

  /// <summary>
  /// Static, so one map is shared by every CreditsComponent.
  /// </summary>
  private static Dictionary<FastTokenKey, int> __FastAccessMap;
  public string CreditsTableId { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
  public string CreditsHtmlFile { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
  public bool ReadCreditsHtmlFile { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
  public bool ReadCreditsTableId { [MethodImpl(MethodImplOptions.NoInlining)] set {} }
  [MethodImpl(MethodImplOptions.NoInlining)]
  public CreditsComponent()
  {
  }
  /// <summary>
  /// Explicit implementation: reachable only through an IFastAccess reference, not through a
  /// CreditsComponent variable.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)] void IFastAccess.SetFastValue(int token, int level, object value) {
   }
  string _creditsTableId;
  string _creditsHtmlFile;
  bool _readCreditsHtmlFile;
  bool _readCreditsTableId;
}

    public static class Calendars
    {
        public static System.Globalization.ThaiBuddhistCalendar ThaiBuddhistCalendar;
        public static System.Globalization.UmAlQuraCalendar UmAlQuraCalendar;

        /// <summary>
        /// Runs before the first read of either calendar field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Calendars()
        {
        }
    }

    public partial struct Culture : IComparable<Culture>, IComparable
    {
        // Variables

        public const string InvariantCountry = "IV";

        private Engine.LanguageInfo _Language;
        public LanguageInfo Language
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }

        private string _Country;
        public string Country
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }

        private System.Globalization.CultureInfo _CultureInfo;
        public System.Globalization.CultureInfo CultureInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }

        public string CultureCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// country and info are null when omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Culture(LanguageInfo language, string country = null, System.Globalization.CultureInfo info = null) : this()
        {
        }

        /// <summary>
        /// ": this()" zeroes every field first, because the get-only auto-property CultureCode and
        /// the other fields must be definitely assigned before a struct constructor may return.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Culture(string cultureCode) : this()
        {
        }
    }

    public class CultureManager
    {

        private static CultureManager _Manager;
        private static readonly CultureManager _Instance;
        private static CultureManager Manager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }

        public static CultureManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Culture codes are stored as strings in a <see cref="Dictionary{TKey, TValue}"/>.
        /// </summary>
        /// <value>The cultures.</value>
        private Dictionary<string, System.Globalization.CultureInfo> Cultures;
        private HashSet<string> NotFoundCultures; // HashSet to avoid getting multiple logs for cultures not existing in the core

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        private CultureManager()
        {
        }

        /// <summary>
        /// The runtime runs this once, before the first access to Instance or any other static
        /// member, and blocks other threads until it finishes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static CultureManager()
        {
        }

        #endregion

        /// <summary>
        /// Loads all known cultures into Cultures.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadAllCultures()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrintError(string cultureCode)
        {
        }
    }

    public partial class GrammaticalRules : IEnumerable<IGramticalRule>, System.Collections.IEnumerable
    {
        private List<IGramticalRule> _Rules;
        public List<IGramticalRule> Rules
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }

        /// <summary>
        /// Together with IEnumerable, this Add method lets a GrammaticalRules be filled with
        /// collection initializer syntax, e.g. new GrammaticalRules { new
        /// ThaiForeignWordsGrammaticalRule() }.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(IGramticalRule rule)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GrammaticalRules()
        {
        }
    }

    public class FrenchNonBreakingSpaceGrammaticalRule : IGramticalRule
    {
        /// <summary>
        /// Inside the character class, "$-+" is a range from '$' to '+', so besides ! ? : ; it
        /// matches $ % &amp; ' ( ) * +, and never a literal '-'. A match needs whitespace right
        /// before that character, e.g. "Oui !" matches on " !".
        /// </summary>
        public const string Pattern = @"\s[!?:;%$-+]";


        private static System.Text.RegularExpressions.Regex Regex;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FrenchNonBreakingSpaceGrammaticalRule()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static FrenchNonBreakingSpaceGrammaticalRule()
        {
        }
    }

    public class CanadianFrenchNonBreakingSpaceGrammaticalRule : IGramticalRule
    {
        /// <summary>
        /// Same range as the French pattern, but without ! ? and ;, so "Oui !" does not match here
        /// while " :" and " %" do.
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
        }
    }

    public class ChineseCommaAndExclamationMarkGrammaticalRule : IGramticalRule
    {
        /// <summary>
        /// Full-width comma and exclamation mark used in Chinese text.
        /// </summary>
        public const char Comma = '，';
        public const char ExclamationMark = '！';
        /// <summary>
        /// Identical to the French pattern, so the same whitespace-plus-punctuation pairs match for
        /// Chinese text.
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
        }
    }

    public class ThaiNonBreakingSpaceBeforeMaiyamokRule : IGramticalRule
    {
        /// <summary>
        /// Matches whitespace followed by the Thai repetition mark; the class holds that single
        /// character.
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
        }
    }

    public class ThaiForeignWordsGrammaticalRule : IGramticalRule
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThaiForeignWordsGrammaticalRule()
        {
        }
    }

    public class UnicodeRange
    {
        private int _UnicodeBegin;
        public int UnicodeBegin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private int _UnicodeEnd;
        public int UnicodeEnd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private string _BlockName;
        public string BlockName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnicodeRange()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnicodeRange(int begin, int end, string blockName = "")
        {
        }
    }

    /// <summary>
    /// The debugger shows each instance by its Exonym.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Language={Exonym}")]
    public class LanguageInfo
    {
        #region statics

        /// <summary>
        /// In .NET regexes \s includes U+00A0, so a space already replaced by this string still
        /// matches the rule patterns.
        /// </summary>
        public static string NBSP = "\u00A0";  // Non-breaking space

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

        public static List<LanguageInfo> Languages;

        #endregion

        #region Properties

        private string _Exonym;
        public string Exonym
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private string _Endonym;
        public string Endonym
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private string _LanguageCode;
        public string LanguageCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private int _LanguageIndex;
        public int LanguageIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private List<UnicodeRange> _UnicodeRanges;
        /// <summary>
        /// Unicode ranges of specific writing systems for identifying unicode blocks of a certain language. Will be used to generate Font ranges.
        /// </summary>
        public List<UnicodeRange> UnicodeRanges
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private int _GroupNumbersAbove;
        public int GroupNumbersAbove
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private double _GroupFloatNumbersAbove;
        public double GroupFloatNumbersAbove
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        /// <summary>
        /// Doubles and integers get separate NumberFormatInfo instances, so decimal settings for
        /// one do not alter the other.
        /// </summary>
        private System.Globalization.NumberFormatInfo _DoubleNumberFormat;
        public System.Globalization.NumberFormatInfo DoubleNumberFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private System.Globalization.NumberFormatInfo _IntegerNumberFormat;
        public System.Globalization.NumberFormatInfo IntegerNumberFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        /// <summary>
        /// Kept as a plain string because NumberFormatInfo has group and decimal separators but no
        /// time separator.
        /// </summary>
        private string _NumberFormatTimeSeparator;
        public string NumberFormatTimeSeparator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private bool _Supported;
        public bool Supported
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private LocDirection _Direction;
        public LocDirection Direction
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private LocAlignment _Alignment;
        public LocAlignment Alignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private GrammaticalRules _Rules;
        public GrammaticalRules Rules
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }
        private GrammaticalRules _NameRules;
        public GrammaticalRules NameRules
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {}
        }

        public LocParams DefaultLocParams
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public string ExpandedLanguageCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// DEPRECATED. Use Culture.CultureInfo instead.
        /// </summary>
        [Obsolete]
        public System.Globalization.CultureInfo CultureInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        #endregion

        /// <summary>
        /// Both constructors are private, so every LanguageInfo is created inside this class,
        /// either as one of the static languages or from the static constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LanguageInfo()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private LanguageInfo(string numberFormatGroupingSeparator, string numberFormatDecimalSeparator, string numberFormatTimeSeparator)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateLanguages(List<string> supportedLanguages)
        {
        }

        /// <summary>
        /// Static field initializers such as NBSP run before this body, so it can already use them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static LanguageInfo()
        {
        }
    }
}
