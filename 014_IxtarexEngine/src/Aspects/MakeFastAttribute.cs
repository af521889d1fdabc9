using System;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Asks the generator to make a component's members fast to set.
	/// A mark for the fast-access generator, which writes a class's SetFastValue and __FastAccessMap;
	/// the program reads nothing from it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
	public class MakeFastAttribute : Attribute
	{
		public MakeFastAttribute(bool explicitOnly, bool includeBase)
		{
		}

		public MakeFastAttribute(bool explicitOnly, bool includeBase, bool setters, RPCLevel rpcLevel, bool methods)
		{
		}
	}
}
