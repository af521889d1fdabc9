/*
 * Holds an id, which can be changed after construction, and a Volatile flag that only this class
 * can change and that starts false.
 */
namespace Ixtarex.Sequences
{
	public class SerialHints
	{
		private string id;

		private bool isVolatile;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SerialHints(string id)
		{
			this.id = id;
		}

		public string Id
		{
			get
			{
				return id;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				id = value;
			}
		}

		public bool Volatile
		{
			get
			{
				return isVolatile;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				isVolatile = value;
			}
		}
	}
}
