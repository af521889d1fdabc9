using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Asks the generator to apply fast access to a class.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class ApplyFastAccessAttribute : Attribute
	{
	}
}
