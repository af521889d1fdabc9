using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// Logs the player in to Game Center again after a lost session.
	/// </summary>
	public class GameCenterReloginComponent : Component
	{
		public void ReloginGameCenter()
		{
			SocialManager.GetInstance()?.Login(SocialManager.SNSType.GameCenter);
		}
	}
}
