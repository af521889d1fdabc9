namespace Game.DataTables
{
	/// <summary>
	/// The localized tables' naming: a file name holds the placeholder where the locale goes.
	/// </summary>
	public static class LocalizationTables
	{
		public const string AnyLocalePlaceholder = "{locale}";
	}
}
