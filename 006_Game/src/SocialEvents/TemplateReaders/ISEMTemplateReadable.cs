namespace Game.SocialEvents.TemplateReaders
{
	/// <summary>
	/// Marks the classes that a social event's template fills (TemplateReader.Populate).
	/// </summary>
	public interface ISEMTemplateReadable
	{
	}
}
