using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Converter for dictionary instances. Values are converted to the second generic argument, and
	/// each entry is written through the IDictionary setter with the original name as key.
	/// </summary>
	internal class DictionaryConverter : DefaultConverter
	{
		public DictionaryConverter() : base(typeof(System.Collections.IDictionary))
		{
		}

		/// <summary>
		/// For example, Dictionary&lt;string, int&gt; gives int. Non-generic types, and generic
		/// types with fewer than two arguments, fall back to object.
		/// </summary>
		private static Func<Type, Type> GetElementType = (type) =>
		{
			if (type.IsGenericType)
			{
				Type[] args = type.GetGenericArguments();
				if (args.Length < 2) return typeof(object);
				return args[1];
			}
			else return typeof(object);
		};

		private static Func<Type, bool> IsStringDictionary = (type) =>
		{
			return type.IsGenericType && type.GetGenericArguments()[0] == typeof(string);
		};

		private static Func<Type, bool> IsIntDictionary = (type) =>
		  {
			  return type.IsGenericType && type.GetGenericArguments()[0] == typeof(int);
		  };

		/// <summary>
		/// Set/add the specified node value to the dictionary 
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <param name="context"></param>
		public override void SetNodeValue(object instance, TName name, object value, TemplateContext context)
		{
			// get the compatible type from the instance class
			Type type = instance.GetType();

			// get appropriate method setter from the template state class
			System.Reflection.MethodInfo params1Method = GetIDictionaryMethod(type);

			// get the generic value type for the custom dictionary
			Type vtype = GetElementType(type);

			// A key node is built only for string- or int-keyed dictionaries. For any other key
			// type keyName stays null and null is stored as the node key. Int names are parsed and
			// reformatted, so "007" becomes "7". A non-numeric name throws FormatException.
			TName keyName = TName.Empty;
			if (DictionaryConverter.IsStringDictionary(type))
				keyName = (TName)TNode.FromName(name.NodeName, TNode.NestedNode).NodeLit[0];
			else if (DictionaryConverter.IsIntDictionary(type))
				keyName = (TName)TNode.FromName(int.Parse(name.NodeName).ToString(), TNode.NestedNode).NodeLit[0]; 

			// convert the value to compatible node in the state
			TemplateContext tc = new TemplateContext();
			tc.PushInstance(instance);
			tc[Constants.ContextNodeKey] = keyName;
			tc[Constants.ContextCollectionNameKey] = name;
			tc[Constants.ContextAllowTemplateKey] = false;
			object compatible = value.ConvertToNodeType(tc, vtype);
			tc.PopInstance();

			// invoke the compatible setter
			params1Method.Invoke(instance, new[] { IsIntDictionary(type) ? (object)int.Parse(name.NodeName) : name.NodeName, compatible });
		}
	}
}
