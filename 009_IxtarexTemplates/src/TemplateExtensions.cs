using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ixtarex.Templates
{
	public static class TemplateExtensions
	{
		/// <summary>
		/// Converts a template node (or a plain value) to an object of the given type: a value node
		/// to its value, an array node to an array or list of its converted elements, an object
		/// node to a new instance (of the type its "type" entry names, else of the given type)
		/// with its children set.
		/// </summary>
		public static object ConvertToNodeType(this object value, TemplateContext context, Type type)
		{
			var node = value as TNode;
			if (node != null && type.IsInstanceOfType(node))
				return node;
			if (node != null && !(node is TValue) && node.Resolve() is TValue)
				node = node.Resolve();
			if (node is TValue)
				return ConvertValue(((TValue)node).Value, type);
			if (node == null)
				return ConvertValue(value, type);

			if (node is TArray)
			{
				var elementType = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
				var elements = node.Select(child => child.ConvertToNodeType(context, elementType)).ToList();
				if (type.IsArray)
				{
					var array = Array.CreateInstance(elementType, elements.Count);
					for (int i = 0; i < elements.Count; i++)
						array.SetValue(elements[i], i);
					return array;
				}
				var list = (IList)Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(elementType) : type);
				foreach (var element in elements)
					list.Add(element);
				return list;
			}

			var typeName = (node as TObject)?.DefaultTypeName;
			var instanceType = typeName != null ? context.ResolveType(typeName) : type;
			if (instanceType == null)
			{
				context.ErrorHandler?.OnNodeTypeNotFound(node);
				return null;
			}
			var instance = Activator.CreateInstance(instanceType);
			if (instance is IDictionary)
			{
				var valueType = instanceType.IsGenericType ? instanceType.GetGenericArguments()[1] : typeof(object);
				foreach (var child in node)
					((IDictionary)instance)[child.NodeName] = child.ConvertToNodeType(context, valueType);
				return instance;
			}
			context.PushInstance(instance);
			foreach (var child in ((TObject)node).NodeChildren)
				context.GetConverter(instanceType).SetNodeValue(instance, child.Key, child.Value, context);
			context.PopInstance();
			return instance;
		}

		static object ConvertValue(object value, Type type)
		{
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value))
				return value;
			var target = Nullable.GetUnderlyingType(type) ?? type;
			var text = value as string;
			if (target.IsEnum)
				return text != null ? Enum.Parse(target, text, true) : Enum.ToObject(target, value);
			if (text != null && text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"')
				value = text = text.Substring(1, text.Length - 2);
			if (target == typeof(string))
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}
	}
}
