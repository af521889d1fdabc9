using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Templates.Serialization
{
	public static class TNodeExtensions
	{
		/// <summary>
		/// Drops the node's layer tags that name no declared layer; with no layers declared, the
		/// node keeps them all.
		/// </summary>
		public static void Split(TNode node, List<string> layers)
		{
			if (layers == null)
				return;
			foreach (var child in node.Where(c => c.Name.Type == TNameType.Tag && c.Name != TNode.LayerName && !layers.Contains(c.NodeName)).ToList())
				child.RemoveSelf();
		}
	}
}
