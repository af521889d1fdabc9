using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a class whose members are set through IFastAccess.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class FastAccessAttribute : Attribute
	{
		public FastAccessAttribute()
		{
		}

		public FastAccessAttribute(string version)
		{
		}
	}
}
