/*
 * Checks the conversions between Color and Color32, their packed integer forms, and Lerp for both.
 */
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.EngineMath
{
	/// <summary>
	/// Float and byte colours convert into each other, pack into integers and blend per channel.
	/// </summary>
	public class ColorTests
	{
		[Fact]
		public void BytesAndFloatsConvert()
		{
			Color half = Color.RGBA(0, 0, 0, 0x7f);
			Assert.Equal(127 / 255f, half.A, 5);
			// Out-of-range channels clamp; the rest round to the nearest byte.
			Assert.Equal(new Color32(255, 0, 128, 255), (Color32)new Color(1.5f, -0.2f, 0.5f, 1));
			// 0.5 × 255 = 127.5 rounds up to 128, and 0.4 × 255 = 102.
			Assert.Equal(new Color32(128, 128, 128, 102), new Color32(0.5f, 0.5f, 0.5f, 0.4f));
			Vector3 rgb = new Color32(255, 0, 51, 0);
			// 51 / 255 = 0.2; the conversion to Vector3 drops alpha.
			Assert.Equal(new Vector3(1, 0, 0.2f), rgb);
		}

		[Fact]
		public void PackedValues()
		{
			// ARGB packing puts alpha in the top byte.
			Assert.Equal(0x80FF1020u, (uint)new Color32(0xFF, 0x10, 0x20, 0x80));
			Assert.Equal(0x80FF1020u, new Color(1, 16 / 255f, 32 / 255f, 128 / 255f).ToArgb());
			Assert.Equal((Color)new Color32(0x11, 0x22, 0x33, 0x44), Color.FromRgba32(0x11223344));
			Assert.Equal(0x11223344u, Color.FromRgba32(0x11223344).ToRgba32());
			// 2 clamps to FF and -1 to 00, in RGBA order.
			Assert.Equal(0xFF0000FFu, new Color(2, -1, 0, 1).ToRgba32());
		}

		[Fact]
		public void LerpBlendsEachChannelWithClampedWeight()
		{
			Color from = new Color(0, 1, 0.5f, 0);
			Color to = new Color(1, 0, 0.5f, 1);
			Assert.Equal(new Color(0.25f, 0.75f, 0.5f, 0.25f), Color.Lerp(from, to, 0.25f));
			Assert.Equal(to, Color.Lerp(from, to, 2));
			// Alpha blends too: (175 + 255) / 2 = 215, and (255 + 0) / 2 = 127.5 rounds to 128.
			Assert.Equal(new Color32(128, 128, 128, 215), Color32.Lerp(new Color32(255, 255, 255, 175), Color32.Black, 0.5f));
		}
	}
}
