using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// The device's hardware, as the analytics report it.
	/// </summary>
	public class HardwareComponent : Component
	{
		/// <summary>
		/// The device's performance category: its processor count.
		/// </summary>
		public string GetPerformanceCategory()
		{
			return System.Environment.ProcessorCount + " cores";
		}
	}
}
