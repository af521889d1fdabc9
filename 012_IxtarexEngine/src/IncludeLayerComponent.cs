using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Put on a system's prefab: the layers the system works on.
	/// </summary>
	public class IncludeLayerComponent : Component
	{
		public List<LayerInfo> Objects { get; set; } = new List<LayerInfo>();
	}
}
