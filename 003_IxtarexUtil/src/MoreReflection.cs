/*
 * Reflection helpers backed by lazily filled ConcurrentDictionary caches keyed by type and binding
 * flags. The static constructor first probes whether a dynamic assembly can be defined and records
 * it in IsEmitSupported. That flag decides whether a member is wrapped in a compiled
 * expression-tree accessor or in a plain reflection one. GetFieldsAndProperties and
 * GetFieldOrProperty share one cache entry per key, built once through createFieldOrPropertyCache.
 * All wrappers derive from FieldOrPropertyInfo, so callers read and write values through GetValue
 * and SetValue without knowing which variant they hold.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Ixtarex.Util
{
	public static partial class MoreReflection
	{

		/// <summary>
		/// Written only by the static constructor, before any cache exists, so every wrapper choice
		/// made later sees the final value.
		/// </summary>
		public static bool IsEmitSupported { [MethodImpl (MethodImplOptions.NoInlining)] private set; [MethodImpl (MethodImplOptions.NoInlining)] get; }

		static ConcurrentDictionary<TypeAndInherit, Attribute[]> attributeTypeCache;
		static ConcurrentDictionary<MemberInfoAndInherit, Attribute[]> attributeMemberCache;
		/// <summary>
		/// Per type and flags, the methods the type returns followed by those of each base type in
		/// turn, as cacheMethodsForType collects them.
		/// </summary>
		static ConcurrentDictionary<TypeAndBindingFlags, List<MethodInfo>> methodsCache;
		static ConcurrentDictionary<TypeAndBindingFlags, FieldOrPropertyCacheForType> fieldOrPropertiesCache;
		/// <summary>
		/// Held in a field so every GetOrAdd call reuses one delegate object instead of converting
		/// the method group again.
		/// </summary>
		static Func<TypeAndBindingFlags, FieldOrPropertyCacheForType> fieldOrPropertyGenerator;
		/// <summary>
		/// Maps a type to its full name plus its simple assembly name, which carries no version,
		/// culture or key token.
		/// </summary>
		static ConcurrentDictionary<Type, string> shortAssemblyQualifiedName;
		static Func<Type, string> getShortAssemblyQualifiedName;
		static ConcurrentDictionary<string, Type> getTypeCache;

		/// <summary>
		/// AllProperties keeps every member in walk order, most derived level first. PropertyByName
		/// maps each name to the first member of that name in that list.
		/// </summary>
		class FieldOrPropertyCacheForType
		{
			public List<FieldOrPropertyInfo> AllProperties { [MethodImpl (MethodImplOptions.NoInlining)] private set; [MethodImpl (MethodImplOptions.NoInlining)] get; }
			public Dictionary<string, FieldOrPropertyInfo> PropertyByName { [MethodImpl (MethodImplOptions.NoInlining)] private set; [MethodImpl (MethodImplOptions.NoInlining)] get; }

			[MethodImpl (MethodImplOptions.NoInlining)]
			public FieldOrPropertyCacheForType()
			{
				AllProperties = new List<FieldOrPropertyInfo>();
				PropertyByName = new Dictionary<string, FieldOrPropertyInfo>();
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static IEnumerable<MethodInfo> GetAllMethods(this Type type, BindingFlags bindingFlags)
		{
			var typeAndBinding = new TypeAndBindingFlags
			{
				Type = type,
				BindingFlags = bindingFlags,
			};

			// GetOrAdd may run the factory more than once when threads race on a new key, but only
			// one list is stored. Every caller gets that same list instance.
			return methodsCache.GetOrAdd(typeAndBinding, key => cacheMethodsForType(typeAndBinding));
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		static MoreReflection()
		{
			var isEmitSupported = true;
			try
			{
				// Defines a throwaway dynamic assembly with run-only access. Any exception at all
				// marks emit as unsupported.
				AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("EmitTest"), AssemblyBuilderAccess.Run);
			}
			catch (Exception)
			{
				isEmitSupported = false;
			}

			IsEmitSupported = isEmitSupported;
			attributeTypeCache = new ConcurrentDictionary<TypeAndInherit, Attribute[]>();
			attributeMemberCache = new ConcurrentDictionary<MemberInfoAndInherit, Attribute[]>();
			methodsCache = new ConcurrentDictionary<TypeAndBindingFlags, List<MethodInfo>>();
			fieldOrPropertiesCache = new ConcurrentDictionary<TypeAndBindingFlags, FieldOrPropertyCacheForType>();
			shortAssemblyQualifiedName = new ConcurrentDictionary<Type, string>();
			getShortAssemblyQualifiedName = new Func<Type, string>(getShortAssemblyQualifiedNameInternal);
			getTypeCache = new ConcurrentDictionary<string, Type>();
			fieldOrPropertyGenerator = new Func<TypeAndBindingFlags, FieldOrPropertyCacheForType>(createFieldOrPropertyCache);
		}

		static string getShortAssemblyQualifiedNameInternal(Type t)
		{
			// A type with FullName "Ns.Foo" in an assembly named "Lib" gives "Ns.Foo, Lib".
			return t.FullName + ", " + t.Assembly.GetName().Name;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public static string GetShortAssemblyQualifiedName(this Type t)
		{
			return shortAssemblyQualifiedName
				.GetOrAdd(t, getShortAssemblyQualifiedName);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		static List<MethodInfo> cacheMethodsForType(TypeAndBindingFlags typeAndBinding)
		{
			var type = typeAndBinding.Type;
			var result = new List<MethodInfo>();
			// Walks from the type up to object. With flags that include inherited members, a
			// method declared on a base type is listed once for each level whose GetMethods
			// returns it.
			while (type != null)
			{
				result.AddRange(type.GetMethods(typeAndBinding.BindingFlags));
				type = type.BaseType;
			}

			return result;
		}

		/// <summary>
		/// Cache key: two keys match only when both the type and the inherit flag are equal.
		/// </summary>
		struct TypeAndInherit : IEquatable<TypeAndInherit>
		{
			public Type Type;
			public bool Inherit;

			public bool Equals(TypeAndInherit other)
			{
				return Type == other.Type && Inherit == other.Inherit;
			}
		}

		struct MemberInfoAndInherit : IEquatable<MemberInfoAndInherit>
		{
			public MemberInfo MemberInfo;
			public bool Inherit;

			public bool Equals(MemberInfoAndInherit other)
			{
				return MemberInfo == other.MemberInfo && Inherit == other.Inherit;
			}
		}

		/// <summary>
		/// Typeof(Foo) with Public|Instance and typeof(Foo) with NonPublic|Instance are different
		/// keys, so each builds and keeps its own entry.
		/// </summary>
		struct TypeAndBindingFlags : IEquatable<TypeAndBindingFlags>
		{
			public Type Type;
			public BindingFlags BindingFlags;

			public bool Equals(TypeAndBindingFlags other)
			{
				return Type == other.Type && BindingFlags == other.BindingFlags;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		static FieldOrPropertyCacheForType createFieldOrPropertyCache(TypeAndBindingFlags arg)
		{
			// Adapts the key struct to the extension method, so that fieldOrPropertyGenerator can
			// build entries directly.
			return arg.Type.GetAllFieldsAndProperties(arg.BindingFlags);
		}

		/// <summary>
		/// Walks the base types as cacheMethodsForType does. Indexers are left out. A name met
		/// again on a base type keeps the most derived member in PropertyByName.
		/// </summary>
		static FieldOrPropertyCacheForType GetAllFieldsAndProperties(this Type type, BindingFlags bindingFlags)
		{
			var result = new FieldOrPropertyCacheForType();
			while (type != null)
			{
				foreach (var field in type.GetFields(bindingFlags))
				{
					// GetFields can also return members declared on a base type. Keeping only
					// those declared at the current level records each field once, from the level
					// that declares it, even though the walk visits every base.
					if (field.DeclaringType != type)
						continue;
					// Compiled setters need Reflection.Emit, and can't assign a readonly field or a
					// constant; for those plain reflection is used.
					result.AllProperties.Add(IsEmitSupported && !field.IsInitOnly && !field.IsLiteral ? new FieldOrPropertyInfo_FieldExpression(field) : new FieldOrPropertyInfo_Field(field));
				}
				// Within one level, fields are added before properties. For Derived : Base the
				// list runs Derived fields, Derived properties, Base fields, Base properties, then
				// object's.
				foreach (var property in type.GetProperties(bindingFlags))
				{
					if (property.DeclaringType != type || property.GetIndexParameters().Length > 0)
						continue;
					// The compiled variant builds both a setter and a getter call, so it needs
					// both accessors. Read-only and write-only properties fall back to plain
					// reflection.
					result.AllProperties.Add(IsEmitSupported && property.GetMethod != null && property.SetMethod != null ? new FieldOrPropertyInfo_PropertyExpression(property) : new FieldOrPropertyInfo_Property(property));
				}
				type = type.BaseType;
			}

			foreach (var fieldOrProperty in result.AllProperties)
			{
				// Names compare with the dictionary's default case-sensitive string comparer, so
				// "value" and "Value" are separate entries.
				if (!result.PropertyByName.ContainsKey(fieldOrProperty.Name))
					result.PropertyByName.Add(fieldOrProperty.Name, fieldOrProperty);
			}
			return result;
		}

		/// <summary>
		/// The fields and properties of the type and its base types, cached per type and flags.
		/// </summary>
		public static IEnumerable<FieldOrPropertyInfo> GetFieldsAndProperties(this Type type, BindingFlags bindingFlags)
		{
			// Shares its cache with GetFieldOrProperty, so whichever runs first for a key builds
			// the entry. The returned list is the cached one.
			return fieldOrPropertiesCache.GetOrAdd(new TypeAndBindingFlags { Type = type, BindingFlags = bindingFlags }, fieldOrPropertyGenerator).AllProperties;
		}

		/// <summary>
		/// Returns null when the type has no field or property of that name.
		/// </summary>
		public static FieldOrPropertyInfo GetFieldOrProperty(this Type type, string name, BindingFlags bindingFlags)
		{
			FieldOrPropertyInfo result;
			// TryGetValue leaves result null on a miss, which is what the caller receives.
			fieldOrPropertiesCache.GetOrAdd(new TypeAndBindingFlags { Type = type, BindingFlags = bindingFlags }, fieldOrPropertyGenerator).PropertyByName.TryGetValue(name, out result);
			return result;
		}
	}

	/// <summary>
	/// The base versions of the virtual members return default values: false, null, a no-op
	/// SetValue and a null GetValue. Each concrete subclass overrides all of them.
	/// </summary>
	public abstract class FieldOrPropertyInfo
	{
		/// <summary>
		/// Depends on a subclass overriding MemberInfo, since the base getter yields null.
		/// </summary>
		public string Name { [MethodImpl (MethodImplOptions.NoInlining)] get { return MemberInfo.Name; } }
		public virtual MemberInfo MemberInfo { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual Type FieldOrPropertyType { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual Type DeclaringType { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual bool Gettable { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual bool Settable { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual bool IsPublic { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual bool IsPrivate { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual bool IsGetPublic { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual bool IsGetPrivate { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual bool IsSetPublic { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual bool IsSetPrivate { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual bool IsIndexedProperty { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual bool IsStatic { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual bool IsField { [MethodImpl (MethodImplOptions.NoInlining)] get; }
		public virtual bool IsProperty { [MethodImpl (MethodImplOptions.NoInlining)] get; }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public virtual void SetValue(object obj, object value) {}

		/// <summary>
		/// The reading counterpart of SetValue, which the subclasses supply likewise.
		/// </summary>
		public virtual object GetValue(object obj) { return null; }

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected FieldOrPropertyInfo() {}
	}

	/// <summary>
	/// Gettable and Settable report true for every field. A field has one accessibility, so the get
	/// and set flags below all mirror IsPublic and IsPrivate.
	/// </summary>
	public class FieldOrPropertyInfo_Field : FieldOrPropertyInfo
	{
		public FieldInfo Field { [MethodImpl (MethodImplOptions.NoInlining)] private set; [MethodImpl (MethodImplOptions.NoInlining)] get; }

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal FieldOrPropertyInfo_Field(FieldInfo field)
		{
			Field = field;
		}

		public override MemberInfo MemberInfo { [MethodImpl (MethodImplOptions.NoInlining)] get { return Field; } }
		public override Type FieldOrPropertyType { [MethodImpl (MethodImplOptions.NoInlining)] get { return Field.FieldType; } }
		public override Type DeclaringType { [MethodImpl (MethodImplOptions.NoInlining)] get { return Field.DeclaringType; } }
		public override bool Gettable { [MethodImpl (MethodImplOptions.NoInlining)] get { return true; } }
		public override bool Settable { [MethodImpl (MethodImplOptions.NoInlining)] get { return true; } }
		public override bool IsPublic { [MethodImpl (MethodImplOptions.NoInlining)] get { return Field.IsPublic; } }
		public override bool IsPrivate { [MethodImpl (MethodImplOptions.NoInlining)] get { return Field.IsPrivate; } }
		public override bool IsGetPublic { [MethodImpl (MethodImplOptions.NoInlining)] get { return Field.IsPublic; } }
		public override bool IsGetPrivate { [MethodImpl (MethodImplOptions.NoInlining)] get { return Field.IsPrivate; } }
		public override bool IsSetPublic { [MethodImpl (MethodImplOptions.NoInlining)] get { return Field.IsPublic; } }
		public override bool IsSetPrivate { [MethodImpl (MethodImplOptions.NoInlining)] get { return Field.IsPrivate; } }
		public override bool IsIndexedProperty { [MethodImpl (MethodImplOptions.NoInlining)] get { return false; } }
		public override bool IsStatic { [MethodImpl (MethodImplOptions.NoInlining)] get { return Field.IsStatic; } }
		public override bool IsField { [MethodImpl (MethodImplOptions.NoInlining)] get { return true; } }
		public override bool IsProperty { [MethodImpl (MethodImplOptions.NoInlining)] get { return false; } }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void SetValue(object obj, object value)
		{
			// For a struct instance, the boxed object passed in is the one whose field changes.
			Field.SetValue(obj, value);
		}

		public override object GetValue(object obj)
		{
			return Field.GetValue(obj);
		}
	}

	public class FieldOrPropertyInfo_Property : FieldOrPropertyInfo
	{
		public PropertyInfo Property { [MethodImpl (MethodImplOptions.NoInlining)] private set; [MethodImpl (MethodImplOptions.NoInlining)] get; }

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal FieldOrPropertyInfo_Property(PropertyInfo property)
		{
			Property = property;
		}

		public override MemberInfo MemberInfo { [MethodImpl (MethodImplOptions.NoInlining)] get { return Property; } }
		public override Type FieldOrPropertyType { [MethodImpl (MethodImplOptions.NoInlining)] get { return Property.PropertyType; } }
		public override Type DeclaringType { [MethodImpl (MethodImplOptions.NoInlining)] get { return Property.DeclaringType; } }
		public override bool Gettable { [MethodImpl (MethodImplOptions.NoInlining)] get { return Property.GetMethod != null; } }
		public override bool Settable { [MethodImpl (MethodImplOptions.NoInlining)] get { return Property.SetMethod != null; } }
		/// <summary>
		/// A property with a public getter and a private setter reports both IsPublic and IsPrivate
		/// as true.
		/// </summary>
		public override bool IsPublic { [MethodImpl (MethodImplOptions.NoInlining)] get { return Property.GetMethod?.IsPublic == true || Property.SetMethod?.IsPublic == true; } }
		public override bool IsPrivate { [MethodImpl (MethodImplOptions.NoInlining)] get { return Property.GetMethod?.IsPrivate == true || Property.SetMethod?.IsPrivate == true; } }
		/// <summary>
		/// These read one accessor directly, so they need that accessor to exist: check Gettable or
		/// Settable first. IsStatic also reads the getter.
		/// </summary>
		public override bool IsGetPublic { [MethodImpl (MethodImplOptions.NoInlining)] get { return Property.GetMethod.IsPublic; } }
		public override bool IsGetPrivate { [MethodImpl (MethodImplOptions.NoInlining)] get { return Property.GetMethod.IsPrivate; } }
		public override bool IsSetPublic { [MethodImpl (MethodImplOptions.NoInlining)] get { return Property.SetMethod.IsPublic; } }
		public override bool IsSetPrivate { [MethodImpl (MethodImplOptions.NoInlining)] get { return Property.SetMethod.IsPrivate; } }
		public override bool IsIndexedProperty { [MethodImpl (MethodImplOptions.NoInlining)] get { return false; } }
		public override bool IsStatic { [MethodImpl (MethodImplOptions.NoInlining)] get { return Property.GetMethod.IsStatic; } }
		public override bool IsField { [MethodImpl (MethodImplOptions.NoInlining)] get { return false; } }
		public override bool IsProperty { [MethodImpl (MethodImplOptions.NoInlining)] get { return true; } }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void SetValue(object obj, object value)
		{
			// The null index argument matches the cache, which admits no indexers.
			Property.SetValue(obj, value, null);
		}

		public override object GetValue(object obj)
		{
			return Property.GetValue(obj, null);
		}
	}

	/// <summary>
	/// SetValue writes through FieldInfo.SetValue just as the base class does. Reads use the
	/// inherited GetValue.
	/// </summary>
	public class FieldOrPropertyInfo_FastField : FieldOrPropertyInfo_Field
	{
		int token;
		int level;

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal FieldOrPropertyInfo_FastField(FieldInfo field) : base(field)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void SetValue(object obj, object value)
		{
			Field.SetValue(obj, value);
		}
	}

	/// <summary>
	/// SetValue goes through PropertyInfo.SetValue like the base class, and reads use the inherited
	/// GetValue.
	/// </summary>
	public class FieldOrPropertyInfo_FastProperty : FieldOrPropertyInfo_Property
	{
		int token;
		int level;

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal FieldOrPropertyInfo_FastProperty(PropertyInfo property) : base(property)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void SetValue(object obj, object value)
		{
			Property.SetValue(obj, value, null);
		}
	}

	/// <summary>
	/// Builds its setter and getter delegates on first use. The cache creates this wrapper only for
	/// fields that are neither readonly nor constant.
	/// </summary>
	public class FieldOrPropertyInfo_FieldExpression : FieldOrPropertyInfo_Field
	{
		bool compiled;
		Action<object, object> setValue;
		Func<object, object> getValue;

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal FieldOrPropertyInfo_FieldExpression(FieldInfo field) : base(field)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void SetValue(object obj, object value)
		{
			// The flag is written after Compile with release semantics and read here with acquire
			// semantics, so a thread that sees true also sees both delegates. Two threads racing
			// on the first call may each compile; either delegate pair works.
			if (!Volatile.Read(ref compiled))
			{
				Compile();
				Volatile.Write(ref compiled, true);
			}
			setValue(obj, value);
		}

		public override object GetValue(object obj)
		{
			if (!Volatile.Read(ref compiled))
			{
				Compile();
				Volatile.Write(ref compiled, true);
			}
			return getValue(obj);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void Compile()
		{
			var instance = Expression.Parameter(typeof(object), "instance");
			var value = Expression.Parameter(typeof(object), "value");
			Expression target = null;
			// A static field gets a null target. An instance field unboxes the object for a
			// value-type declaring type and casts it otherwise.
			if (!Field.IsStatic)
			{
				target = Field.DeclaringType.IsValueType
					? (Expression)Expression.Unbox(instance, Field.DeclaringType)
					: Expression.Convert(instance, Field.DeclaringType);
			}
			var fieldExpression = Expression.Field(target, Field);
			// The incoming object is cast to the field type when the delegate runs, so a value of
			// another type fails there rather than here.
			var assign = Expression.Assign(fieldExpression, Expression.Convert(value, Field.FieldType));
			// The assignment's value is converted to object only to form the body. An Action
			// delegate discards it.
			var lambda = Expression.Lambda<Action<object, object>>(Expression.Convert(assign, typeof(object)), instance, value);
			setValue = lambda.Compile();

			// Converting to object boxes a value-type field's value; for a reference type it is a
			// plain reference conversion.
			if (fieldExpression.Type.IsValueType)
			{
				var boxed = Expression.Convert(fieldExpression, typeof(object));
				var lambdaGet = Expression.Lambda<Func<object, object>>(boxed, instance);
				getValue = lambdaGet.Compile();
			}
			else
			{
				var v = Expression.Convert(fieldExpression, typeof(object));
				var lambdaGet = Expression.Lambda<Func<object, object>>(v, instance);
				getValue = lambdaGet.Compile();
			}
		}
	}

	public class FieldOrPropertyInfo_PropertyExpression : FieldOrPropertyInfo_Property
	{
		bool compiled;
		Action<object, object> setValue;
		Func<object, object> getValue;

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal FieldOrPropertyInfo_PropertyExpression(PropertyInfo property) : base(property)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void SetValue(object obj, object value)
		{
			if (!Volatile.Read(ref compiled))
			{
				Compile();
				Volatile.Write(ref compiled, true);
			}
			setValue(obj, value);
		}

		public override object GetValue(object obj)
		{
			if (!Volatile.Read(ref compiled))
			{
				Compile();
				Volatile.Write(ref compiled, true);
			}
			return getValue(obj);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void Compile()
		{
			var instance = Expression.Parameter(typeof(object), "instance");
			var value = Expression.Parameter(typeof(object), "value");
			Expression target = null;
			// Both accessors exist here, because the cache creates this wrapper only for
			// properties that have both. Either accessor tells whether the property is static.
			if (!(Property.SetMethod ?? Property.GetMethod).IsStatic)
			{
				target = Property.DeclaringType.IsValueType
					? (Expression)Expression.Unbox(instance, Property.DeclaringType)
					: Expression.Convert(instance, Property.DeclaringType);
			}
			// The setter is called directly with the value cast to the property type. As with
			// fields, a wrongly typed value fails when the delegate runs.
			var call = Expression.Call(target, Property.SetMethod, Expression.Convert(value, Property.PropertyType));
			var lambda = Expression.Lambda<Action<object, object>>(call, instance, value);
			setValue = lambda.Compile();

			var callGet = Expression.Call(target, Property.GetMethod);
			var boxed = Expression.Convert(callGet, typeof(object));
			var lambdaGet = Expression.Lambda<Func<object, object>>(boxed, instance);
			getValue = lambdaGet.Compile();
		}
	}



	/// <summary>
	/// Compares handles by value, and hashes with IntPtr's own hash.
	/// </summary>
	public class IntPtrEqualityComparer : IEqualityComparer<IntPtr>
	{
		[MethodImpl (MethodImplOptions.NoInlining)]
		public IntPtrEqualityComparer() {}

		public bool Equals(IntPtr x, IntPtr y)
		{
			return x == y;
		}

		public int GetHashCode(IntPtr obj)
		{
			return obj.GetHashCode();
		}
	}

	public static class MoreRuntime
	{
		/// <summary>
		/// One shared comparer instance, created by the static constructor before any member of
		/// MoreRuntime is used.
		/// </summary>
		public static IntPtrEqualityComparer IntPtrEqualityComparer;

		[MethodImpl (MethodImplOptions.NoInlining)]
		static MoreRuntime()
		{
			IntPtrEqualityComparer = new IntPtrEqualityComparer();
		}
	}
}
