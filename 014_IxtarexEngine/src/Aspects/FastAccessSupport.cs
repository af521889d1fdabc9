using System.Reflection;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Gives an object's class its fast-access map, as the fast-access screens do in their
	/// constructors with <see cref="IFastAccessHelpers.CreateMap"/>: when the class keeps a static
	/// <c>__FastAccessMap</c> that is not built yet, it is built from the class's members.
	/// </summary>
	public static class FastAccessSupport
	{
		public static void AddFastAccessSupport(IFastAccess target)
		{
			FieldInfo field = target.GetType().GetField("__FastAccessMap", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (field != null && field.GetValue(null) == null)
				field.SetValue(null, IFastAccessHelpers.CreateMap(null, target.GetType()));
		}
	}
}
