// Part of the native stand-in's build-time generator (stubs/native): decodes signatures of the built
// program and resolves the types they name, in the program or in the assemblies it references.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;

namespace NativeGen
{
	/// <summary>
	/// Turns signature blobs into <see cref="TypeDesc"/>s; type references are looked up by full
	/// name in the program and its references, so enums and structs from any of them are known.
	/// </summary>
	sealed class SignatureProvider : ISignatureTypeProvider<TypeDesc, object>
	{
		/// <summary>
		/// In this generator stub, GetArrayType, GetPinnedType, GetModifiedType and
		/// GetGenericInstantiation each drop one of the arguments that System.Reflection.Metadata's
		/// signature decoder passes in. The array shape is ignored, so a multi-dimensional array
		/// gives the same TypeDesc as a one-dimensional one. The pinned marker and custom modifiers
		/// are ignored, so only the underlying type is returned. A generic instantiation keeps only
		/// its generic type's name and loses its type arguments.
		/// </summary>
		readonly List<MetadataReader> readers = new List<MetadataReader>();
		readonly List<string> pendingReferences;
		readonly Dictionary<string, (MetadataReader, TypeDefinitionHandle)> index = new Dictionary<string, (MetadataReader, TypeDefinitionHandle)>();

		public SignatureProvider(MetadataReader main, IEnumerable<string> references)
		{
			Add(main);
			pendingReferences = new List<string>(references);
		}

		void Add(MetadataReader reader)
		{
			readers.Add(reader);
			foreach (TypeDefinitionHandle handle in reader.TypeDefinitions)
			{
				string name = NameOf(reader, handle);
				if (!index.ContainsKey(name))
					index[name] = (reader, handle);
			}
		}

		void LoadReferences()
		{
			foreach (string path in pendingReferences)
			{
				if (!File.Exists(path))
					continue;
				try
				{
					var pe = new PEReader(File.OpenRead(path));
					if (pe.HasMetadata)
						Add(pe.GetMetadataReader());
				}
				catch (BadImageFormatException)
				{
				}
			}
			pendingReferences.Clear();
		}

		public static string NameOf(MetadataReader reader, TypeDefinitionHandle handle)
		{
			TypeDefinition def = reader.GetTypeDefinition(handle);
			string name = reader.GetString(def.Name);
			TypeDefinitionHandle outer = def.GetDeclaringType();
			if (!outer.IsNil)
				return NameOf(reader, outer) + "/" + name;
			string ns = reader.GetString(def.Namespace);
			return ns.Length == 0 ? name : ns + "." + name;
		}

		static string NameOf(MetadataReader reader, TypeReferenceHandle handle)
		{
			TypeReference reference = reader.GetTypeReference(handle);
			string name = reader.GetString(reference.Name);
			if (reference.ResolutionScope.Kind == HandleKind.TypeReference)
				return NameOf(reader, (TypeReferenceHandle)reference.ResolutionScope) + "/" + name;
			string ns = reader.GetString(reference.Namespace);
			return ns.Length == 0 ? name : ns + "." + name;
		}

		public TypeDesc Named(MetadataReader reader, TypeDefinitionHandle handle, bool isValueType)
		{
			return new TypeDesc { Kind = TypeDesc.Kinds.Named, FullName = NameOf(reader, handle), IsValueType = isValueType, Reader = reader, Definition = handle };
		}

		/// <summary>Finds a type's definition by full name ("Ns.Outer/Inner").</summary>
		public bool TryResolve(string fullName, out MetadataReader reader, out TypeDefinitionHandle handle)
		{
			if (!index.TryGetValue(fullName, out var found) && pendingReferences.Count > 0)
			{
				LoadReferences();
				index.TryGetValue(fullName, out found);
			}
			reader = found.Item1;
			handle = found.Item2;
			return reader != null;
		}

		/// <summary>The full name of a definition's base type, or null.</summary>
		public string BaseTypeName(MetadataReader reader, TypeDefinitionHandle handle)
		{
			EntityHandle baseType = reader.GetTypeDefinition(handle).BaseType;
			if (baseType.IsNil)
				return null;
			if (baseType.Kind == HandleKind.TypeDefinition)
				return NameOf(reader, (TypeDefinitionHandle)baseType);
			if (baseType.Kind == HandleKind.TypeReference)
				return NameOf(reader, (TypeReferenceHandle)baseType);
			return null;
		}

		public TypeDesc GetPrimitiveType(PrimitiveTypeCode typeCode)
		{
			return TypeDesc.Of(typeCode);
		}

		public TypeDesc GetTypeFromDefinition(MetadataReader reader, TypeDefinitionHandle handle, byte rawTypeKind)
		{
			return Named(reader, handle, rawTypeKind == (byte)SignatureTypeKind.ValueType);
		}

		public TypeDesc GetTypeFromReference(MetadataReader reader, TypeReferenceHandle handle, byte rawTypeKind)
		{
			string name = NameOf(reader, handle);
			bool isValueType = rawTypeKind == (byte)SignatureTypeKind.ValueType;
			if (TryResolve(name, out MetadataReader found, out TypeDefinitionHandle definition))
				return Named(found, definition, isValueType);
			return new TypeDesc { Kind = TypeDesc.Kinds.Named, FullName = name, IsValueType = isValueType };
		}

		public TypeDesc GetTypeFromSpecification(MetadataReader reader, object genericContext, TypeSpecificationHandle handle, byte rawTypeKind)
		{
			return reader.GetTypeSpecification(handle).DecodeSignature(this, genericContext);
		}

		public TypeDesc GetSZArrayType(TypeDesc elementType)
		{
			return TypeDesc.Wrap(TypeDesc.Kinds.Array, elementType);
		}

		public TypeDesc GetArrayType(TypeDesc elementType, ArrayShape shape)
		{
			return TypeDesc.Wrap(TypeDesc.Kinds.Array, elementType);
		}

		public TypeDesc GetPointerType(TypeDesc elementType)
		{
			return TypeDesc.Wrap(TypeDesc.Kinds.Pointer, elementType);
		}

		public TypeDesc GetByReferenceType(TypeDesc elementType)
		{
			return TypeDesc.Wrap(TypeDesc.Kinds.ByRef, elementType);
		}

		public TypeDesc GetPinnedType(TypeDesc elementType)
		{
			return elementType;
		}

		public TypeDesc GetModifiedType(TypeDesc modifier, TypeDesc unmodifiedType, bool isRequired)
		{
			return unmodifiedType;
		}

		public TypeDesc GetFunctionPointerType(MethodSignature<TypeDesc> signature)
		{
			return new TypeDesc { Kind = TypeDesc.Kinds.Other, FullName = "fnptr" };
		}

		public TypeDesc GetGenericInstantiation(TypeDesc genericType, ImmutableArray<TypeDesc> typeArguments)
		{
			return new TypeDesc { Kind = TypeDesc.Kinds.Other, FullName = genericType.FullName, IsValueType = genericType.IsValueType };
		}

		public TypeDesc GetGenericMethodParameter(object genericContext, int index)
		{
			return new TypeDesc { Kind = TypeDesc.Kinds.Other, FullName = "!!" + index };
		}

		public TypeDesc GetGenericTypeParameter(object genericContext, int index)
		{
			return new TypeDesc { Kind = TypeDesc.Kinds.Other, FullName = "!" + index };
		}
	}
}
