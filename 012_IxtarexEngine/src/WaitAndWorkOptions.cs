namespace Ixtarex.Engine
{
	///  
	/// Defines types of work which can be executed by the Application
	///  
	public enum WaitAndWorkOptions
	{
		None = 0,
		ExecuteContexts = (1 << 0),
		ExecuteNativeTasks = (1 << 1),
		/// <summary>
		/// Default is both bits, 1 | 2 = 3.
		/// </summary>
		Default = ExecuteContexts | ExecuteNativeTasks,
	}
}
