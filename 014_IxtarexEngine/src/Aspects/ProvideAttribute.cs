using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a field or property whose objects the component provides to the others (a group's
	/// child containers). A mark for the aspect generator; the program reads nothing from it at run
	/// time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class ProvideAttribute : Attribute
	{
	}
}
