namespace Ixtarex.Engine
{
	/// <summary>
	/// The kinds of error a component reports: a faulty use of it.
	/// </summary>
	public enum ErrorType
	{
		FaultyUsage
	}
}
