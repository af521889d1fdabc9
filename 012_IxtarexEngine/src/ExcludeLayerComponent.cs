using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Put on a system's prefab: the layers the system leaves alone.
	/// </summary>
	public class ExcludeLayerComponent : Component
	{
		public List<LayerInfo> Objects { get; set; } = new List<LayerInfo>();
	}
}
