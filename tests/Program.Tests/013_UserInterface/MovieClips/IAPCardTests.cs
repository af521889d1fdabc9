using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.MovieClips;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// A shop card shows its price on its buy button; a promotional price goes on the button and
	/// the regular one is shown struck out beside it.
	/// </summary>
	public class IAPCardTests
	{
		public IAPCardTests()
		{
			Stubs.NativeStandIn.Map(typeof(Textfield).Assembly);
		}

		[Fact]
		public void APromotionalPriceKeepsTheBuyButtonOnTheCard()
		{
			var card = new IAPCard { btnBuy = new btnIAP(), PromoLinePrice = new MovieClip(), textPriceOld = new Textfield() };

			card.SetPrice("4.99", "2.99");

			Assert.Same(card, card.btnBuy.Parent);
			Assert.Equal("2.99", card.btnBuy.Label);
			Assert.Equal("4.99", card.textPriceOld.Text);
		}
	}
}
