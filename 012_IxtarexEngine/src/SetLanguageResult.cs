/*
 * Outcome of a language change: success, failure, or the language was already the same.
 */
namespace Ixtarex.Engine
{
	public enum SetLanguageResult
	{
		Success,
		Failed,
		SameLanguage,
	}
}
