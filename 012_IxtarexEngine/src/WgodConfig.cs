namespace Ixtarex.Engine
{
	/// <summary>
	/// What the engine knows of the device it runs on, as the UI asks for it.
	/// </summary>
	public static class WgodConfig
	{
		/// <summary>
		/// The iOS device the program runs on, told from the platform and the device's model name.
		/// </summary>
		public static iOS RunningPlatform
		{
			get
			{
				if (PlatformInfo.CurrentPlatform != PlatformInfo.PlatformType.iOS)
				{
					return iOS.NONE;
				}
				string model = PlatformInfo.DeviceModel;
				return model != null && model.StartsWith("iPad") ? iOS.IPAD : iOS.IPHONE;
			}
		}
	}
}
