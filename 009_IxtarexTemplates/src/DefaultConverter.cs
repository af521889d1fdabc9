/*
 * Writes template node values onto object members, converting each value to the member's type.
 * When an object node lands on a member that already holds a plain object, the node is applied to
 * that object in place, one child at a time. Each child goes through the converter for the
 * object's runtime type, between PushInstance and PopInstance on the context. Each converter also
 * caches property references per type in a concurrent dictionary, starting with its own type at
 * construction.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Templates
{
	public partial class DefaultConverter : ITemplateConverter
	{
		/// <summary>
		/// Factory handed to GetOrAdd; it builds a type's name-to-reference map from
		/// Util.Extensions.GetProperties.
		/// </summary>
		static Func<Type, System.Collections.Concurrent.ConcurrentDictionary<string, Util.PropertyReference>> createPropRefDict = (type2) => new System.Collections.Concurrent.ConcurrentDictionary<string, Util.PropertyReference>(Util.Extensions.GetProperties(type2));
		System.Collections.Concurrent.ConcurrentDictionary<Type, System.Collections.Concurrent.ConcurrentDictionary<string, Util.PropertyReference>> propertyReferences;
		/// <summary>
		/// Types this converter has already cached, so repeat calls skip the dictionary.
		/// </summary>
		HashSet<Type> cachedTypes;
		Type ev;
		
		public DefaultConverter(Type type)
		{
			this.Type = type;
			this.propertyReferences = new System.Collections.Concurrent.ConcurrentDictionary<Type, System.Collections.Concurrent.ConcurrentDictionary<string, Util.PropertyReference>>();
			this.cachedTypes = new HashSet<Type>();
			this.CacheAllProperties(type);
		}
		
		public Type Type { get; private set; }

		/// <summary>
		/// Subclasses built without a type get a converter for typeof(object).
		/// </summary>
		protected DefaultConverter() : this(typeof(object))
		{
		}

		void CacheAllProperties(Type type)
		{
			// HashSet.Add returns false for a type seen before, and GetOrAdd keeps any entry
			// already present, so each type's map is built once.
			if (cachedTypes.Add(type))
				propertyReferences.GetOrAdd(type, createPropRefDict);
		}

		/// <summary>
		/// Converts the node to the type of the instance's member of that name and writes it; an
		/// object node whose member already holds an object is applied to that object.
		/// </summary>
		public virtual void SetNodeValue(object instance, TName name, object value, TemplateContext context)
		{
			// Looked up on the instance's runtime type, not on this converter's Type.
			var type = ITemplatable.MemberType(instance.GetType(), name.Name);
			if (type == null)
			{
				// The error handler is optional; with or without it, nothing is written for an
				// unknown member.
				context.ErrorHandler?.OnPropertyNotFound(instance, name);
				return;
			}

			var current = ITemplatable.ReadMember(instance, name.Name);
			// Null members, nodes and enumerables such as lists or strings are replaced with a
			// converted value instead of being filled in.
			if (value is TObject && current != null && !(current is TNode) && !(current is System.Collections.IEnumerable))
			{
				// Nested converters see current as the instance being filled; PopInstance must
				// follow so the stack stays balanced.
				context.PushInstance(current);
				foreach (var child in ((TObject)value).NodeChildren)
					context.GetConverter(current.GetType()).SetNodeValue(current, child.Key, child.Value, context);
				context.PopInstance();
				return;
			}

			// Overwrites whatever the member held with the value converted to the member's
			// declared type.
			ITemplatable.WriteMember(instance, name.Name, value.ConvertToNodeType(context, type));
		}

		protected static System.Reflection.MethodInfo GetIListMethod(Type type)
		{
			return typeof(System.Collections.IList).GetMethod("set_Item");
		}

		protected static System.Reflection.MethodInfo GetIDictionaryMethod(Type type)
		{
			return typeof(System.Collections.IDictionary).GetMethod("set_Item");
		}
	}
}
