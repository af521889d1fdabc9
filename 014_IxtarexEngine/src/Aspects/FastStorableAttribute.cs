using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a field that the generator stores under a display name.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class FastStorableAttribute : Attribute
	{
		/// <summary>
		/// How the stored value is taken over from a parent.
		/// </summary>
		public enum InheritanceType
		{
			Default,
			IgnoreForWorldAndSelfIfNotSet,
		}

		public FastStorableAttribute(string displayName)
		{
		}

		public InheritanceType Inheritance { get; set; }
	}
}
