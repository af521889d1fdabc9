using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// Caps the online traffic at the given band size, from the "maxBandSize" option.
	/// </summary>
	public class ThrottlerComponent : Component
	{
		public ThrottlerComponent(int maxBandSize)
		{
			MaxBandSize = maxBandSize;
		}

		public int MaxBandSize { get; }
	}
}
