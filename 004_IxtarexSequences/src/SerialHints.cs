namespace Ixtarex.Sequences
{
	/// <summary>
	/// The id is the only constructor argument. Volatile has a private setter, so only this class
	/// changes it.
	/// </summary>
	public class SerialHints
	{
		private string id;

		private bool isVolatile;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SerialHints(string id)
		{
		}

		public string Id
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool Volatile
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
			}
		}
	}
}
