using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// Where the device's player came from, as the online profile and crash reports record it.
	/// </summary>
	public class DeviceReputation : Component
	{
		public string acquisitionSource;

		public void SetPayerProperties()
		{
			EasyOnline.Instance.SetProperty("acquisitionSource", acquisitionSource, EasyOnline.ECredentialType.CT_KEEP, EasyOnline.EEncodingType.ET_NULL);
		}
	}
}
