using System;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Adds a Type next to the string value. ClassType is assigned only from inside this class.
	/// </summary>
	public class ClassField : CustomField
	{
		private Type classType;

		public ClassField(string value) : base(value)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateClassType()
		{
		}

		public Type ClassType
		{
			get
			{
				return classType;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set
			{
				classType = value;
			}
		}
	}
}
