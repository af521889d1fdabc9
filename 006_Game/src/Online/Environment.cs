namespace Game.Online
{
	/// <summary>
	/// The online session's environment: the data center and federation credentials the session
	/// logs in with, the shared device values it sends the federation, the language and country
	/// that override the device's, and why the client was last restarted.
	/// </summary>
	public class Environment
	{
		public static Environment Instance { get; } = new Environment();

		public static EasyOnlineComponent.EClientRestartReason ClientRestartState { get; set; }

		public string DataCenter { get; set; }

		public string FederationScope { get; set; }

		public string FederationLogin { get; set; }

		public string FederationPassword { get; set; }

		public string OverrideLanguage { get; set; }

		public string OverrideCountry { get; set; }

		public string SessionID { get; set; }

		public string SharedAppGroup { get; set; }

		public string SharedAppleID { get; set; }

		public string SharedGCMSenderID { get; set; }

		public string SharedOSName { get; set; }
	}
}
