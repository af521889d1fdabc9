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
		/// <summary>
		/// Wake the wait on jobs queued on the worker, loader or render context.
		/// </summary>
		Work = (1 << 2),
		Load = (1 << 3),
		Render = (1 << 4),
	}
}
