using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A render layer as the world's systems name it: its index (0 to 31), an optional mask of
	/// several layers, and what a system does with it (include, exclude, or exclude everywhere).
	/// Global layers are known by name; an unknown name takes the next free index.
	/// </summary>
	public class LayerInfo
	{
		public enum Op
		{
			Include,
			Exclude,
			GlobalExclude
		}

		private static readonly Dictionary<string, int> globalLayers = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

		public string Name { get; set; }

		public int Layer { get; set; }

		public long LayerMask { get; set; }

		public Op Operation { get; set; }

		/// <summary>
		/// The name of a global layer's index, or the index itself when no name has it.
		/// </summary>
		public static string NameOf(int layer)
		{
			lock (globalLayers)
			{
				foreach (var entry in globalLayers)
				{
					if (entry.Value == layer)
						return entry.Key;
				}
			}
			return layer.ToString();
		}

		/// <summary>
		/// The global layer of the name; the same name always gives the same index.
		/// </summary>
		public static LayerInfo FromGlobalName(string name)
		{
			int layer;
			lock (globalLayers)
			{
				if (!globalLayers.TryGetValue(name, out layer))
				{
					layer = Math.Min(globalLayers.Count + 1, 31);
					globalLayers.Add(name, layer);
				}
			}
			return new LayerInfo { Name = name, Layer = layer, Operation = Op.GlobalExclude };
		}
	}
}
