using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Lists the members the generator makes fast beside the marked ones: names, types, tokens.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class ExplicitFastVariablesAttribute : Attribute
	{
		public ExplicitFastVariablesAttribute(string[] names, Type[] types, int[] tokens, bool inherited)
		{
		}
	}
}
