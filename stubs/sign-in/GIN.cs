// Stand-in for the Game Center identity session (GIN) that the account linker logs out of along
// with Game Center, a host that can't be had here: no session is ever open, so a logout only
// counts that it was asked.
namespace Game.Online
{
	public class GIN
	{
		public static GIN Instance { get; } = new GIN();

		public int Logouts { get; private set; }

		public void Logout()
		{
			Logouts++;
		}
	}
}
