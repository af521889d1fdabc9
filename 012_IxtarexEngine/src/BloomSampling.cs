namespace Ixtarex.Engine
{
	/// <summary>
	/// How the bloom blurs each level.
	/// </summary>
	public enum BloomSampling
	{
		Gaussian,
		Bilinear,
	}
}
