namespace Ixtarex.Engine
{
	/// <summary>
	/// The language the application shows, as the UI follows it: CultureChanged is raised each time
	/// a <see cref="LocalizationComponent"/> changes its language.
	/// </summary>
	public static class Languages
	{
		public static event LocalizationComponent.LanguageChangedHandler CultureChanged;

		internal static void RaiseCultureChanged(Culture? from, Culture to)
		{
			CultureChanged?.Invoke(from, to);
		}
	}
}
