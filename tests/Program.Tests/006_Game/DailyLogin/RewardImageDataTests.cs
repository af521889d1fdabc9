/*
 * Checks how one reward picture text is split into its image name, amount and bundle flag.
 */
using Game.DailyLogin;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The daily login's reward pictures, read from the server's "image,amount" texts.
	/// </summary>
	public class RewardImageDataTests
	{
		[Fact]
		public void ImageNamesAmountsAndBundlesAreReadFromTheText()
		{
			var bundle = new RewardImageData("bundle_a,3");
			var coins = new RewardImageData("coin");
			var unreadable = new RewardImageData("coin,many");

			Assert.Equal((true, "bundle_a", 3), (bundle.IsBundle, bundle.ImageName, bundle.Amount));
			Assert.Equal((false, "coin", 0), (coins.IsBundle, coins.ImageName, coins.Amount));
			// An amount that is not a number reads as 0, and the text is still accepted.
			Assert.Equal(0, unreadable.Amount);
			// The bare word "bundle", with no amount after it, is not read as a bundle.
			Assert.False(new RewardImageData("bundle").IsBundle);
		}
	}
}
