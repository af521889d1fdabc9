using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a write-only property that templates and scripts set.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class SetterAttribute : Attribute
	{
	}
}
