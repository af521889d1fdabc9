using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections;
using System.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Converter for list instances. It sets one indexed slot, then recursively applies indexed and
	/// ADD_NODE children of the same node.
	/// </summary>
	internal class ListConverter : DefaultConverter
	{
		public ListConverter() : base(typeof(System.Collections.IList))
		{
		}

		/// <summary>
		/// Dictionary containing cache values with element types for list classes
		/// </summary>
		private static ConcurrentDictionary<Type, Type> elementTypes = new ConcurrentDictionary<Type, Type>();
		private static readonly TName addName;

		/// <summary>
		/// apply cumulative overrides for the lists while setting all the values
		/// </summary>
		/// <param name="targetType"></param>
		/// <param name="sourceNode"></param>
		/// <param name="context"></param>
		/// <param name="list"></param>
		void ApplyAddNodes(Type targetType, TNode sourceNode, TemplateContext context, System.Collections.IList list)
		{
			// check if the source node exists to overrride the previous elements
			if (sourceNode != null)
			{
				// apply the index overrides
				foreach (var item in sourceNode.NodeLit)
				{
					// set the current indexed item unless it is the ADD_NODE as index
					if (item.NodeName != Constants.TemplateAddNode)
					{
						// Names must be bracketed integers such as "[2]", or int.Parse throws
						// FormatException. An index equal to Count appends one slot, so Count 2
						// with "[2]" grows the list to 3. Larger gaps are not filled here.
						int value = int.Parse(item.NodeName.Replace("[", "").Replace("]", ""));
						if (value == list.Count)
							list.Add(default(object));

						// The index is passed as the value. SetNodeValue then calls ApplyAddNodes
						// on this child, so nested children are processed depth-first.
						this.SetNodeValue(list, (TName)item, value, context);
					}
				}

				// set any ADD_NODES to the end of the list as accumulation of ADD_NODES in order of the node
				foreach (var item in sourceNode.NodeLit)
				{
					if (item.NodeName == Constants.TemplateAddNode)
					{
						// add a new value at the end of the list
						list.Add(default(object));

						// apply the ADD_NODE to the new item
						this.SetNodeValue(list, (TName)item, list.Count - 1, context);
					}
				}
			}
		}

		/// <summary>
		/// Sets the specified node to the element at the index given in the TName key
		/// </summary>
		/// <inheritdoc/>
		public override void SetNodeValue(object instance, TName name, object value, TemplateContext context)
		{
			// get the structural type from the instance class
			Type type = instance.GetType();

			// get the compatible set method from the type
			System.Reflection.MethodInfo setMethod = GetIListMethod(type);

			// get the list element type from the type
			Type ltype = elementTypes.GetOrAdd(type, t => t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object));

			// convert the value to generic type for the custom list elements
			Type vtype = ltype;
			TemplateContext tc = new TemplateContext();
			tc.PushInstance(instance);
			tc[Constants.ContextNodeKey] = name;
			tc[Constants.ContextCollectionNameKey] = name;
			tc[Constants.ContextAllowTemplateKey] = false;
			object converted = value.ConvertToNodeType(tc, vtype);
			tc.PopInstance();

			// cast the instance to valid list and check if index is valid
			System.Collections.IList list = (System.Collections.IList)instance;

			// falback to the last slot in case an invalid index is given
			int location = list.Count - 1;

			// get index of slot to set only if name is of valid type
			if (name.NodeName != Constants.TemplateAddNode)
				location = int.Parse(name.NodeName.Replace("[", "").Replace("]", ""));

			// set the value to the list at specified location
			setMethod.Invoke(instance, new[] { location, converted });

			// apply accumulation of cumulative override
			this.ApplyAddNodes(vtype, value as TArray, tc, list);
		}
	}
}
