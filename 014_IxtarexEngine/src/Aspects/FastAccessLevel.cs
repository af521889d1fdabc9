namespace Ixtarex.Aspects
{
	/// <summary>
	/// The levels a SetFastValue case can ask for.
	/// </summary>
	public static class FastAccessLevel
	{
		/// <summary>
		/// A plain write of the member, the level of a key made by <see cref="FastTokenKey.CreateTokenKey"/>.
		/// </summary>
		public const int Write = 0;
	}
}
