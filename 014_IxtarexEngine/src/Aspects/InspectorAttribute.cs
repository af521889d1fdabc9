using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a field that the editor's inspector shows and sets.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class InspectorAttribute : Attribute
	{
	}
}
