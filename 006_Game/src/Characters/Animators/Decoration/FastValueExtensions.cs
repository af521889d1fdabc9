namespace Game.Characters.Animators.Decoration
{
	/// <summary>
	/// The store step of the decorators' fast-access setters: a property's setter hands the value
	/// it was given to the field behind it.
	/// </summary>
	public static class FastValueExtensions
	{
		public static void GetFast<T>(this T value, ref T field)
		{
			field = value;
		}
	}
}
