using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// How a resource is created: PersistWhenInvalidated keeps it through the loss of the graphics
	/// device instead of releasing it with the device's resources.
	/// </summary>
	[Flags]
	public enum ResourceCreationFlags
	{
		None = 0,
		PersistWhenInvalidated = 1
	}
}
