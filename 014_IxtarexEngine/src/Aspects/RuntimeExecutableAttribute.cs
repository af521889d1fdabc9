using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a UI class as the run-time class of a movie-clip symbol.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class RuntimeExecutableAttribute : Attribute
	{
		public RuntimeExecutableAttribute(string symbolNamespace, string symbolName)
		{
		}
	}
}
