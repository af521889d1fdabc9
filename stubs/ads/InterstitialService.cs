// Stand-in for the interstitial ads (the ad SDK's full-screen ads shown between screens), a host
// that can't be had here: it shows nothing.
namespace Game.Components.Interstitial
{
	/// <summary>
	/// Where in the game an interstitial is asked for.
	/// </summary>
	public enum InterstitialContext
	{
		FinalLevelEnd
	}

	public class InterstitialService
	{
		public void Show(InterstitialContext context)
		{
		}
	}
}
