using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a field the fast-access generator stores and sets by name (SetFastField); the program
	/// reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class CreateFieldAttribute : Attribute
	{
	}
}
