using System;

namespace Game.SocialEvents
{
	/// <summary>
	/// Base of the attributes that say for which tuning generations an event class is made.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public abstract class GenerationTypeAttribute : Attribute
	{
		public enum TuningType
		{
			ALL
		}

		public TuningType Type { get; }

		protected GenerationTypeAttribute(TuningType type)
		{
			Type = type;
		}
	}
}
