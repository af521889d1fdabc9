using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a member as a property of its component, with its editor range.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class ComponentPropertyAttribute : Attribute
	{
		public ComponentPropertyAttribute(string name)
		{
		}

		public ComponentPropertyAttribute(string name, ComponentProperty.Usage usage)
		{
		}

		public ComponentPropertyAttribute(string name, ComponentProperty.Usage usage, float min, float max, float defaultValue)
		{
		}
	}
}
