using Game.DataTables;
using Game.Online;

namespace Game.Components
{
	/// <summary>
	/// The player's data as the notification controller reads it: the config table's values and the
	/// player's id, the online credential.
	/// </summary>
	public static class UserDataProvider
	{
		public static ConfigDataTable.ConfigData ConfigData => Find.First<ConfigDataTable>()?.Config;

		public static string UserId => Find.First<EasyOnlineComponent>()?.Credential;
	}
}
