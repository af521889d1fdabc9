namespace Game.SocialEvents
{
	/// <summary>
	/// The event class is made for the tuning generations of the given type.
	/// </summary>
	public class GenerationTypeIncludedAttribute : GenerationTypeAttribute
	{
		public GenerationTypeIncludedAttribute(TuningType type) : base(type)
		{
		}
	}
}
