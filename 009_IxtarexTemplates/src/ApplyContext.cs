using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Applies a template's nodes to an instance one by one, leaving alone the nodes that the
	/// instance has overridden.
	/// </summary>
	internal class ApplyContext
	{
		public void SetNodeValue(TObject template, ITemplatable instance, TName name, TNode value, TemplateContext context, Dictionary<TNode, TNode> preservedExternalReferences = null)
		{
			var flags = instance.GetNodeFlags(name);
			if ((flags & (Templatable.TemplateFlags.Overriden | Templatable.TemplateFlags.SoftOverriden)) != 0)
				return;

			// A node that stands for another node of the template passes its reference on.
			TNode referenced;
			if (preservedExternalReferences != null && preservedExternalReferences.TryGetValue(value, out referenced) && !(referenced is TValue))
			{
				instance.SetNodeFlags(name, flags | Templatable.TemplateFlags.RefNode);
				instance.SetReference(name, new ReferenceValue(referenced.Path, referenced));
				return;
			}

			context.PushNode(name);
			context.GetConverter(instance.GetType()).SetNodeValue(instance, name, value, context);
			context.PopNode();
			instance.SetNodeFlags(name, flags | Templatable.TemplateFlags.Dependent | (value is TValue ? Templatable.TemplateFlags.ValueNode : Templatable.TemplateFlags.ClassNode));
		}

		/// <summary>
		/// The nodes of a template that stand for nodes outside it.
		/// </summary>
		public IEnumerable<TNode> GetExternalNodePaths(object source, object target)
		{
			var template = source as TObject;
			if (template == null)
				return Enumerable.Empty<TNode>();
			return template.ReferencedNodes.Where(pair => pair.Value.Root != template.Root).Select(pair => pair.Key).ToList();
		}
	}
}
