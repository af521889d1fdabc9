using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Tells whether a component's members may be set during the duty cycle.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class DutyCycleAccessibleAttribute : Attribute
	{
		public DutyCycleAccessibleAttribute(bool accessible)
		{
		}
	}
}
