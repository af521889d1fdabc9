using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a class that holds fast-access members of other classes.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class FastAccessContainerAttribute : Attribute
	{
	}
}
