using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Wraps one string given to the constructor. The private setter keeps Value read-only to
	/// callers.
	/// </summary>
	public class CustomField
	{
		private string value;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CustomField(string value)
		{
		}

		public string Value
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
			}
		}
	}
}
