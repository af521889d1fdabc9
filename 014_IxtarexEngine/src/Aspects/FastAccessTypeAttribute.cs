using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a UI class with the size of its fast-access table.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class FastAccessTypeAttribute : Attribute
	{
		public int Size { get; set; }
	}
}
