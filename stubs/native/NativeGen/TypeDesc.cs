// Part of the native stand-in's build-time generator (stubs/native): a type as a P/Invoke signature
// names it, decoded from the built program's metadata.
using System.Reflection.Metadata;

namespace NativeGen
{
	/// <summary>
	/// A decoded signature type: a primitive, a named type (resolved to its definition when the
	/// definition can be read), or a pointer, by-ref or array of another type.
	/// </summary>
	sealed class TypeDesc
	{
		public enum Kinds { Primitive, Named, Pointer, ByRef, Array, Other }

		public Kinds Kind;
		public PrimitiveTypeCode Primitive;
		public string FullName;
		public bool IsValueType;
		public MetadataReader Reader;
		public TypeDefinitionHandle Definition;
		public TypeDesc Element;

		public bool IsResolved { get { return Reader != null && !Definition.IsNil; } }

		public static TypeDesc Of(PrimitiveTypeCode code)
		{
			return new TypeDesc { Kind = Kinds.Primitive, Primitive = code, FullName = code.ToString() };
		}

		public static TypeDesc Wrap(Kinds kind, TypeDesc element)
		{
			return new TypeDesc { Kind = kind, Element = element, FullName = element.FullName + kind };
		}

		public override string ToString()
		{
			return FullName;
		}
	}
}
