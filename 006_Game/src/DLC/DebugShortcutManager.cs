namespace Game
{
	/// <summary>
	/// The debug tools' shortcuts; the DLC tester's user, server environment and CDN address
	/// replace the real ones while DLC testing is on.
	/// </summary>
	public class DebugShortcutManager
	{
		public class Tester
		{
			public string UserId;
			public string Environment;
			public string CdnAddress;
		}

		public Tester DlcTester { get; } = new Tester();
	}
}
