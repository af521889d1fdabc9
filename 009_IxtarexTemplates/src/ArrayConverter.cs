using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections;
using System.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Converter for array instances. Before converting the value it grows a collection not of fixed
	/// size (an array is) so that the highest bracketed index among the node's children has a slot.
	/// </summary>
	internal class ArrayConverter : DefaultConverter
	{
		public ArrayConverter() : base(typeof(System.Array))
		{
		}

		/// <summary>
		/// sets the specified node value in the specified tobject
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <param name="context"></param>
		public override void SetNodeValue(object instance, TName name, object value, TemplateContext context)
		{
			// get the compatible set method for the current type
			Type type = instance.GetType();
			System.Reflection.MethodInfo setMethod = GetIListMethod(type);
			System.Collections.IList colle = (System.Collections.IList)instance;

			TNode valueNode = value as TNode;
			if (valueNode != null && colle != null && !colle.IsFixedSize)
			{
				// Only children whose names start with "[" count. For example, children "[0]" and
				// "[3]" give max 3, and with Count 2 that means 3 - 2 + 1 = 2 default slots are
				// appended. If no child name starts with "[", Max throws
				// InvalidOperationException.
				int max = valueNode.NodeLit
					   .Where(q => q.NodeName.StartsWith("[") == true)
					   .Max(j => int.Parse(j.NodeName.Replace("[", "").Replace("]", "")));
				if (max >= colle.Count)
				{
					int slotsToAdd = max - colle.Count + 1;
					for (int n = 0; n < slotsToAdd; ++n)
						colle.Add(default(object));
				}
			}

			// get the value type accessed by this array
			Type vtype = colle.GetType().GetElementType();

			// convert to compatible type for the state class
			context.PushInstance(colle);
			// The node key and the collection name both carry the same name. Template application
			// is switched off for the element value, and the instance is popped straight after the
			// conversion.
			context[Constants.ContextNodeKey] = name;
			context[Constants.ContextCollectionNameKey] = name;
			context[Constants.ContextAllowTemplateKey] = false;
			object compatible = value.ConvertToNodeType(context, vtype);
			context.PopInstance();

			// call the array method with the name and the converted value
			setMethod.Invoke(instance, new[] { int.Parse(name.NodeName.Replace("[", "").Replace("]", "")), compatible });
		}
	}
}
