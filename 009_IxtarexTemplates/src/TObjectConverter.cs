using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Converter for template nodes themselves: a node's child of that name takes a copy of the
	/// value's node.
	/// </summary>
	internal class TObjectConverter : DefaultConverter
	{
		public TObjectConverter() : base(typeof(TNode))
		{
		}

		public override void SetNodeValue(object instance, TName name, object value, TemplateContext context)
		{
			var node = (TNode)instance;
			var child = value as TNode;
			if (child != null)
				child = child.Copy();
			node.TryGet(name)?.RemoveSelf();
			node.SetNode(name, child ?? new TValue(value));
		}
	}
}
