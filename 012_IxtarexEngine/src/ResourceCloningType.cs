namespace Ixtarex.Engine
{
	/// <summary>
	/// How a template clone treats the resources it names: Weak shares them with the original,
	/// Deep copies them.
	/// </summary>
	public enum ResourceCloningType
	{
		Weak,
		Deep
	}
}
