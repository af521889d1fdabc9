namespace Ixtarex.Engine
{
	public enum SynchronizationContextRunOption
	{
		Post = 0,
		/// 
		/// Posts the action to the synchronization context and treat its continuation like synchronous code. Side effect: black zone artifacts can
		/// appear if there's a long await.
		/// 
		Send = 1,
		/// <summary>
		/// Alias of Send, value one; Post stays zero despite being listed first.
		/// </summary>
		Default = Send
	}
}
