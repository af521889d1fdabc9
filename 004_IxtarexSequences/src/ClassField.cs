/*
 * Custom field whose string is a type's full name, resolved to a Type once, when the field is
 * constructed.
 */
using System;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	public class ClassField : CustomField
	{
		private Type classType;

		public ClassField(string value) : base(value)
		{
			UpdateClassType();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateClassType()
		{
			// The type of that full name, in whichever loaded assembly holds it.
			ClassType = null;
			// A null or empty name leaves ClassType null.
			if (string.IsNullOrEmpty(Value))
				return;
			// Type.GetType looks in the calling assembly and the core library; the loop below then
			// tries each loaded assembly.
			ClassType = Type.GetType(Value);
			// The ?? operator keeps an earlier match, so the first assembly that resolves the name
			// wins; if none does, ClassType stays null.
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
				ClassType = ClassType ?? assembly.GetType(Value);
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
