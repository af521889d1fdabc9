namespace Game
{
	/// <summary>
	/// The names of the content packs that events share.
	/// </summary>
	public static class DlcHolder
	{
		public const string CollectionPackName = "Collection";
	}
}
