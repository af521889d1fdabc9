using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a field or property that refers to another object of the world.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class ReferenceAttribute : Attribute
	{
	}
}
