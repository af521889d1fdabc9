using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a class whose fast access was written ahead of time.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class SparkCompiledAttribute : Attribute
	{
	}
}
