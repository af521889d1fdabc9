using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Marks a member with its fast-access token and level.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class FastTokenAttribute : Attribute
	{
		public FastTokenAttribute(int token, int level)
		{
		}
	}
}
