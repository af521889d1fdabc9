// Part of the native stand-in's build-time generator (stubs/native): maps the managed types of a
// P/Invoke signature to the C types the runtime's marshaller hands over, and writes a C struct for
// each struct passed by value, field by field, so that the C compiler passes it as .NET does.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Metadata;
using System.Text;

namespace NativeGen
{
	/// <summary>
	/// Managed type to C type. Defaults follow the runtime's marshaller: bool is a 4-byte BOOL
	/// unless marshalled as U1/I1, char is one byte under CharSet.Ansi, strings and StringBuilders
	/// are char pointers, delegates are function pointers, refs, outs and arrays are pointers.
	/// </summary>
	sealed class CTypeMapper
	{
		readonly SignatureProvider provider;
		readonly Dictionary<string, CType> structs = new Dictionary<string, CType>();
		readonly HashSet<string> emitting = new HashSet<string>();

		/// <summary>The C struct definitions, each after those it holds.</summary>
		public readonly StringBuilder Definitions = new StringBuilder();

		/// <summary>Types that could not be read, each noted once in the output.</summary>
		public readonly SortedSet<string> Unresolved = new SortedSet<string>();

		public CTypeMapper(SignatureProvider provider)
		{
			this.provider = provider;
		}

		public static CType Primitive(PrimitiveTypeCode code, MarshalInfo marshal, bool unicode)
		{
			switch (code)
			{
				case PrimitiveTypeCode.Void: return CType.Void;
				case PrimitiveTypeCode.Boolean:
					if (marshal != null && (marshal.Is(MarshalInfo.U1) || marshal.Is(MarshalInfo.I1)))
						return CType.Scalar("uint8_t", 1);
					if (marshal != null && marshal.Is(MarshalInfo.VariantBool))
						return CType.Scalar("int16_t", 2);
					return CType.Scalar("int32_t", 4);
				case PrimitiveTypeCode.Char:
					if (marshal != null && (marshal.Is(MarshalInfo.U2) || marshal.Is(MarshalInfo.I2)))
						return CType.Scalar("uint16_t", 2);
					if (marshal != null && (marshal.Is(MarshalInfo.U1) || marshal.Is(MarshalInfo.I1)))
						return CType.Scalar("uint8_t", 1);
					return unicode ? CType.Scalar("uint16_t", 2) : CType.Scalar("uint8_t", 1);
				case PrimitiveTypeCode.SByte: return CType.Scalar("int8_t", 1);
				case PrimitiveTypeCode.Byte: return CType.Scalar("uint8_t", 1);
				case PrimitiveTypeCode.Int16: return CType.Scalar("int16_t", 2);
				case PrimitiveTypeCode.UInt16: return CType.Scalar("uint16_t", 2);
				case PrimitiveTypeCode.Int32: return CType.Scalar("int32_t", 4);
				case PrimitiveTypeCode.UInt32: return CType.Scalar("uint32_t", 4);
				case PrimitiveTypeCode.Int64: return CType.Scalar("int64_t", 8);
				case PrimitiveTypeCode.UInt64: return CType.Scalar("uint64_t", 8);
				case PrimitiveTypeCode.Single: return CType.Scalar("float", 4);
				case PrimitiveTypeCode.Double: return CType.Scalar("double", 8);
				case PrimitiveTypeCode.String:
					if (marshal != null && (marshal.Is(MarshalInfo.LPWStr) || (marshal.Is(MarshalInfo.LPTStr) && unicode)))
						return new CType(CType.Kinds.String, "uint16_t*", 8, 8);
					return CType.CString;
				default: return CType.Ptr;
			}
		}

		/// <summary>The C type of a parameter or return value.</summary>
		public CType Map(TypeDesc type, MarshalInfo marshal, bool unicode)
		{
			switch (type.Kind)
			{
				case TypeDesc.Kinds.Primitive:
					return Primitive(type.Primitive, marshal, unicode);
				case TypeDesc.Kinds.Named:
					return MapNamed(type, unicode);
				default:
					return CType.Ptr;
			}
		}

		/// <summary>The underlying primitive of an enum, or null when the type is no enum.</summary>
		public PrimitiveTypeCode? EnumUnderlying(TypeDesc type)
		{
			if (!type.IsResolved || provider.BaseTypeName(type.Reader, type.Definition) != "System.Enum")
				return null;
			TypeDefinition def = type.Reader.GetTypeDefinition(type.Definition);
			foreach (FieldDefinitionHandle handle in def.GetFields())
			{
				FieldDefinition field = type.Reader.GetFieldDefinition(handle);
				if ((field.Attributes & FieldAttributes.Static) != 0)
					continue;
				TypeDesc underlying = field.DecodeSignature(provider, null);
				if (underlying.Kind == TypeDesc.Kinds.Primitive)
					return underlying.Primitive;
			}
			return PrimitiveTypeCode.Int32;
		}

		public bool IsDelegate(TypeDesc type)
		{
			if (type.FullName == "System.Delegate" || type.FullName == "System.MulticastDelegate")
				return true;
			return type.IsResolved && provider.BaseTypeName(type.Reader, type.Definition) == "System.MulticastDelegate";
		}

		CType MapNamed(TypeDesc type, bool unicode)
		{
			PrimitiveTypeCode? underlying = EnumUnderlying(type);
			if (underlying != null)
				return Primitive(underlying.Value, null, unicode);
			if (type.FullName == "System.Text.StringBuilder")
				return unicode ? new CType(CType.Kinds.Pointer, "uint16_t*", 8, 8) : new CType(CType.Kinds.Pointer, "char*", 8, 8);
			if (!type.IsValueType)
				return CType.Ptr;
			return Struct(type);
		}

		static string Sanitize(string name)
		{
			var text = new StringBuilder("S_");
			foreach (char c in name)
				text.Append(char.IsLetterOrDigit(c) && c < 128 ? c : '_');
			return text.ToString();
		}

		static int AlignUp(int value, int align)
		{
			return align <= 1 ? value : (value + align - 1) / align * align;
		}

		/// <summary>
		/// A C struct with the value type's fields in order (explicit layouts as a union), its
		/// packing and its declared size; a type that can't be read becomes an 8-byte integer.
		/// </summary>
		CType Struct(TypeDesc type)
		{
			if (structs.TryGetValue(type.FullName, out CType known))
				return known;
			switch (type.FullName)
			{
				case "System.IntPtr": case "System.UIntPtr": return CType.Ptr;
				case "System.Boolean": return CType.Scalar("int32_t", 4);
				case "System.Single": return CType.Scalar("float", 4);
				case "System.Double": return CType.Scalar("double", 8);
				case "System.Int32": return CType.Scalar("int32_t", 4);
				case "System.UInt32": return CType.Scalar("uint32_t", 4);
				case "System.Int64": return CType.Scalar("int64_t", 8);
				case "System.UInt64": return CType.Scalar("uint64_t", 8);
				case "System.Int16": return CType.Scalar("int16_t", 2);
				case "System.UInt16": return CType.Scalar("uint16_t", 2);
				case "System.Byte": return CType.Scalar("uint8_t", 1);
				case "System.SByte": return CType.Scalar("int8_t", 1);
			}
			if (!type.IsResolved || emitting.Contains(type.FullName))
			{
				Unresolved.Add(type.FullName);
				// A value type that can't be read, or one met again while its own struct is still
				// being written, becomes an 8-byte integer here and is listed once in Unresolved;
				// the runtime's marshaller instead lays out the real fields of the type.
				return CType.Scalar("uint64_t", 8);
			}
			emitting.Add(type.FullName);
			MetadataReader reader = type.Reader;
			TypeDefinition def = reader.GetTypeDefinition(type.Definition);
			TypeLayout layout = def.GetLayout();
			bool isExplicit = (def.Attributes & TypeAttributes.LayoutMask) == TypeAttributes.ExplicitLayout;
			bool unicode = (def.Attributes & TypeAttributes.StringFormatMask) == TypeAttributes.UnicodeClass;
			int pack = layout.PackingSize;

			var fields = new List<(CType Type, int Count, int Offset)>();
			foreach (FieldDefinitionHandle handle in def.GetFields())
			{
				FieldDefinition field = reader.GetFieldDefinition(handle);
				if ((field.Attributes & (FieldAttributes.Static | FieldAttributes.Literal)) != 0)
					continue;
				TypeDesc fieldType = field.DecodeSignature(provider, null);
				MarshalInfo marshal = MarshalInfo.Read(reader, field.GetMarshallingDescriptor());
				CType ctype;
				int count = 1;
				if (fieldType.Kind == TypeDesc.Kinds.Named && fieldType.FullName.Contains("e__FixedBuffer") && fieldType.IsResolved)
				{
					(ctype, count) = FixedBuffer(fieldType, unicode);
				}
				else if (marshal != null && marshal.Is(MarshalInfo.ByValArray) && fieldType.Kind == TypeDesc.Kinds.Array)
				{
					// The ByValArray's element type in SubType is not consulted, so each element
					// gets its default mapping (a bool element stays a 4-byte int32_t), whereas
					// the runtime's marshaller lays out each element as the ArraySubType names.
					ctype = Map(fieldType.Element, null, unicode);
					count = Math.Max(1, marshal.SizeConst);
				}
				else if (marshal != null && marshal.Is(MarshalInfo.ByValTStr))
				{
					ctype = unicode ? CType.Scalar("uint16_t", 2) : CType.Scalar("uint8_t", 1);
					count = Math.Max(1, marshal.SizeConst);
				}
				else
				{
					ctype = Map(fieldType, marshal, unicode);
				}
				fields.Add((ctype, count, isExplicit ? field.GetOffset() : -1));
			}

			string name = Sanitize(type.FullName);
			var text = new StringBuilder();
			text.AppendLine("/* " + type.FullName + " */");
			if (pack > 0)
				text.AppendLine("#pragma pack(push, " + pack + ")");
			text.AppendLine("typedef struct " + name + " {");
			int size = 0, align = 1;
			if (fields.Count == 0)
			{
				text.AppendLine("\tuint8_t _empty;");
				size = 1;
			}
			else if (isExplicit)
			{
				text.AppendLine("\tunion {");
				for (int i = 0; i < fields.Count; i++)
				{
					var (ctype, count, offset) = fields[i];
					int fieldAlign = pack > 0 ? Math.Min(pack, ctype.Align) : ctype.Align;
					bool aligned = offset % Math.Max(1, ctype.Align) == 0;
					text.Append("\t\tstruct ").Append(aligned ? "" : "__attribute__((packed)) ").Append("{ ");
					if (offset > 0)
						text.Append("uint8_t _o").Append(i).Append('[').Append(offset).Append("]; ");
					text.Append(ctype.Name).Append(" f").Append(i).Append(count > 1 ? "[" + count + "]" : "").AppendLine("; };");
					size = Math.Max(size, offset + ctype.Size * count);
					align = Math.Max(align, aligned ? fieldAlign : 1);
				}
				text.AppendLine("\t};");
			}
			else
			{
				for (int i = 0; i < fields.Count; i++)
				{
					var (ctype, count, _) = fields[i];
					int fieldAlign = pack > 0 ? Math.Min(pack, ctype.Align) : ctype.Align;
					size = AlignUp(size, fieldAlign) + ctype.Size * count;
					align = Math.Max(align, fieldAlign);
					text.Append('\t').Append(ctype.Name).Append(" f").Append(i).Append(count > 1 ? "[" + count + "]" : "").AppendLine(";");
				}
			}
			if (layout.Size > size)
			{
				text.Append("\tuint8_t _size[").Append(layout.Size - size).AppendLine("];");
				size = layout.Size;
			}
			size = AlignUp(size, align);
			text.AppendLine("} " + name + ";");
			if (pack > 0)
				text.AppendLine("#pragma pack(pop)");
			text.AppendLine("_Static_assert(sizeof(" + name + ") == " + size + ", \"" + type.FullName + "\");");
			Definitions.Append(text).AppendLine();

			var result = new CType(CType.Kinds.Struct, name, size, align);
			structs[type.FullName] = result;
			emitting.Remove(type.FullName);
			return result;
		}

		/// <summary>A fixed buffer: the element type of its one field and how many the buffer holds.</summary>
		(CType, int) FixedBuffer(TypeDesc buffer, bool unicode)
		{
			TypeDefinition def = buffer.Reader.GetTypeDefinition(buffer.Definition);
			foreach (FieldDefinitionHandle handle in def.GetFields())
			{
				FieldDefinition field = buffer.Reader.GetFieldDefinition(handle);
				if ((field.Attributes & FieldAttributes.Static) != 0)
					continue;
				CType element = Map(field.DecodeSignature(provider, null), null, unicode);
				int size = def.GetLayout().Size;
				return (element, Math.Max(1, size / Math.Max(1, element.Size)));
			}
			return (CType.Scalar("uint8_t", 1), Math.Max(1, def.GetLayout().Size));
		}
	}
}
