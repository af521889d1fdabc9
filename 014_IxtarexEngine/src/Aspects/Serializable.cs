using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a component's member as serialized in a scheme. The name has no Attribute suffix, so
	/// in a file that also imports System a use is written <c>[@Serializable(...)]</c>, which tells it
	/// from the runtime's SerializableAttribute.
	/// A mark for the fast-access generator; the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class Serializable : Attribute
	{
		public Serializable(SerializationScheme scheme)
		{
		}
	}
}
