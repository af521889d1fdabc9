using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a method that is called through a fast-access token.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class FastMethodAttribute : Attribute
	{
	}
}
