namespace Ixtarex.Aspects
{
	/// <summary>
	/// The kinds of <see cref="ComponentPropertyAttribute"/>.
	/// </summary>
	public static class ComponentProperty
	{
		/// <summary>
		/// How a component property is used: fixed in the template, or changing at run time.
		/// </summary>
		public enum Usage
		{
			Static,
			Dynamic,
		}
	}
}
