using System.Linq;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Rendering
{
	/// <summary>
	/// The linear Gaussian kernel that Bloom builds for each blur level: taps merged in pairs, weights
	/// that keep the image's brightness, and the centre weight left as the loss.
	/// </summary>
	public class BlurKernelTests
	{
		[Fact]
		public void BloomKernelMergesTapsAndKeepsBrightness()
		{
			// Bloom's Gaussian level: three taps, one merged pair plus the last tap.
			var kernel = new LinearGaussianKernel(1.5f, 3);

			Assert.Equal(3, kernel.KernelSize);
			Assert.Equal(2, kernel.SampleCount);
			Assert.Equal(1f, kernel.Weights.Sum(), 4);
			// The outer taps weigh the same, so the merged pair holds the centre tap plus one outer.
			Assert.Equal(kernel.Loss + kernel.Weights[1], kernel.Weights[0], 4);
		}

		[Fact]
		public void EachSampleLiesBetweenItsTapsAndTheBlurDoesNotShiftTheImage()
		{
			// Three taps at -1, 0, 1: the pair (-1, 0) is fetched between them, the last tap at 1.
			var bloom = new LinearGaussianKernel(1.5f, 3);
			Assert.InRange(bloom.Offsets[0], -1f, 0f);
			Assert.Equal(1f, bloom.Offsets[1]);

			// A symmetric kernel's weighted offsets cancel out.
			foreach (var kernel in new[] { bloom, new LinearGaussianKernel(2f, 5) })
				Assert.Equal(0f, kernel.Weights.Zip(kernel.Offsets, (weight, offset) => weight * offset).Sum(), 4);
		}

		[Fact]
		public void WiderSigmaSpreadsWeightAwayFromTheCentre()
		{
			var narrow = new LinearGaussianKernel(0.5f, 5);
			var wide = new LinearGaussianKernel(4f, 5);

			Assert.True(narrow.Loss > wide.Loss);
			Assert.Equal(3, wide.SampleCount);
			Assert.Equal(1f, wide.Weights.Sum(), 4);
		}
	}
}
