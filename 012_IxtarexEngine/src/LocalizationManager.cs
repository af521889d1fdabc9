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
	}
}
