namespace Game.Utils.Selectors
{
	/// <summary>
	/// Selects among a fixed list of IDs, in the order given (FlyerTemplateNameProvider hands it
	/// one flyer template name per group).
	/// </summary>
	public class IDSelector : ISelector<string>
	{
		private readonly string[] ids;

		public IDSelector(string[] ids)
		{
			this.ids = ids;
		}
	}
}
