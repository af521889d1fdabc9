using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Lists the members whose fast access depends on another's: names, types, tokens.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class DependentFastVariablesAttribute : Attribute
	{
		public DependentFastVariablesAttribute(string[] names, Type[] types, int[] tokens)
		{
		}
	}
}
