using Ixtarex.Engine;

namespace Game.Components
{
	/// <summary>
	/// The player's run state: the first run is complete once the player's save no longer marks a
	/// first launch.
	/// </summary>
	[Component("Components/UserDataProviderController")]
	public class UserDataProviderController : Component
	{
		public bool FirstRunComplete => PlayerSave.Instance?.SaveData.IsFirstLaunch == false;
	}
}
