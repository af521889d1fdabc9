namespace Ixtarex.Engine
{
	/// <summary>
	/// How grave a diagnostic message is (DiagnoseUtils.Log).
	/// </summary>
	public enum LogSeverity
	{
		Debug,
		Info,
		Warning,
		Error
	}
}
