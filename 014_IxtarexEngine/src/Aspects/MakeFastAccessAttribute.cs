using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Asks the generator to write a class's fast access.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class MakeFastAccessAttribute : Attribute
	{
	}
}
