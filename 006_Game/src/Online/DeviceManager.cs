using Game.Components;
using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// The device's components (its reputation among them).
	/// </summary>
	public class DeviceManager : Component
	{
		public static DeviceManager GetInstance()
		{
			return Find.First<DeviceManager>();
		}
	}
}
