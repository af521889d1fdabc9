using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A component that serves the components of its groups.
	/// </summary>
	public interface IComponentSystem
	{
		IEnumerable<Component> Components { get; }
	}
}
