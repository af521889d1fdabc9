namespace Ixtarex.Engine
{
	/// <summary>
	/// How a loop is measured: the texture loop's Length switches it to Time.
	/// </summary>
	public enum LoopMode
	{
		Time,
	}
}
