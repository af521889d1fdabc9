using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a property that the debug tools show.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class DebugPropertyAttribute : Attribute
	{
	}
}
