/*
 * Wraps a System.Type in a private field, and its expandable type converter shows the instance as
 * a nested entry whose members can be opened.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Display
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ClassType
	{
    private Type type;
		public ClassType BaseType { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClassType(Type type)
    {
      this.type = type;
		}
	}
}
