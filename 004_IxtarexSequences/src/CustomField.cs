/*
 * Holds a string that is set when the field is constructed; ClassField derives from it and
 * resolves that string to a type.
 */
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	public class CustomField
	{
		private string value;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public CustomField(string value)
		{
			this.value = value;
		}

		public string Value
		{
			get
			{
				return value;
			}
			// The setter is private, so outside code can read Value but not replace it.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				value = value;
			}
		}
	}
}
