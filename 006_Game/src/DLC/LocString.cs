namespace Game
{
	/// <summary>
	/// Text for the UI: a format whose #KEY# parts the text fields localize, with its arguments.
	/// </summary>
	public static class LocString
	{
		public static string Formatted(string format, object[] args) => string.Format(format, args);
	}
}
