namespace Ixtarex.Engine
{
	/// <summary>
	/// One typographic rule of a language, applied to a text after it is formatted (a non-breaking
	/// space before French punctuation, full-width Chinese punctuation, ...).
	/// </summary>
	public interface IGramticalRule
	{
		string Apply(string text);
	}
}
