using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Sprites;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// A sprite anchored to given bounds lays itself out in them: centred or at the far edge less
	/// its padding, and stretched over the bounds less the border padding.
	/// </summary>
	public class SpriteAnchorTests
	{
		[Fact]
		public void AnAnchoredSpriteFollowsItsBoundsAndPadding()
		{
			var sprite = new SwfSprite();
			sprite.AnchorReference = AnchorReference.Custom;
			sprite.AnchorBounds = new Rectangle(0f, 0f, 200f, 100f);
			sprite.HAnchor = HorizontalAnchor.Center;
			sprite.VAnchor = VerticalAnchor.Bottom;
			sprite.VPadding = 10f;
			Assert.Equal(100f, sprite.x);
			Assert.Equal(90f, sprite.y);

			sprite.Padding = new Borders(5f, 0f, 5f, 20f);
			sprite.HAnchor = HorizontalAnchor.Stretch;
			Assert.Equal(20f, sprite.x);
			Assert.Equal(180f, sprite.Width);
		}
	}
}
