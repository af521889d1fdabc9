// Part of the native stand-in's build-time generator (stubs/native): reads every DllImport of the
// built program that goes to the native core ("__Internal", "manhattan_2") and writes one C
// function for each entry point that the hand-written C files of stubs/native don't define.
//
//   NativeGen PROGRAM.dll OUT.c REFERENCES.txt HANDWRITTEN.c...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Text;
using System.Text.RegularExpressions;

namespace NativeGen
{
	static class Program
	{
		static readonly string[] Libraries = { "__Internal", "manhattan_2" };
		static readonly Regex Exported = new Regex(@"STANDIN_EXPORT\s[^;{(]*?\b(\w+)\s*\(");
		static readonly Regex FileName = new Regex("(file(name)?|path)$", RegexOptions.IgnoreCase);
		static readonly Regex SelfName = new Regex("^(_?self|instance|handle|obj|object|native|nativeptr|ptr|this)$", RegexOptions.IgnoreCase);

		static int Main(string[] args)
		{
			if (args.Length < 3)
			{
				Console.Error.WriteLine("usage: NativeGen PROGRAM.dll OUT.c REFERENCES.txt [HANDWRITTEN.c...]");
				return 2;
			}
			var handWritten = new HashSet<string>();
			foreach (string file in args.Skip(3))
				foreach (Match match in Exported.Matches(File.ReadAllText(file)))
					handWritten.Add(match.Groups[1].Value);
			string[] references = File.Exists(args[2]) ? File.ReadAllLines(args[2]).Where(l => l.Trim().Length > 0).ToArray() : new string[0];

			using var pe = new PEReader(File.OpenRead(args[0]));
			MetadataReader reader = pe.GetMetadataReader();
			var provider = new SignatureProvider(reader, references);
			var mapper = new CTypeMapper(provider);
			var entries = new SortedDictionary<string, Entry>(StringComparer.Ordinal);
			var written = new SortedDictionary<string, Entry>(StringComparer.Ordinal);
			int imports = 0;
			foreach (MethodDefinitionHandle handle in reader.MethodDefinitions)
			{
				MethodDefinition method = reader.GetMethodDefinition(handle);
				if ((method.Attributes & MethodAttributes.PinvokeImpl) == 0)
					continue;
				MethodImport import = method.GetImport();
				string library = import.Module.IsNil ? "" : reader.GetString(reader.GetModuleReference(import.Module).Name);
				if (!Libraries.Contains(library))
					continue;
				imports++;
				string name = import.Name.IsNil ? reader.GetString(method.Name) : reader.GetString(import.Name);
				if (entries.ContainsKey(name) || written.ContainsKey(name))
					continue;
				Entry entry = Read(reader, provider, mapper, method, import, name);
				if (handWritten.Contains(name))
					written[name] = entry;
				else
					entries[name] = entry;
			}

			var text = new StringBuilder();
			text.AppendLine("/* Stands in for the native core's plain entry points: written at build time by stubs/native/NativeGen");
			text.AppendLine("   from the DllImport declarations of the built program. Do not edit; see stubs/native/Native.targets. */");
			text.AppendLine("#include \"standin.h\"");
			text.AppendLine();
			var functions = new StringBuilder();
			foreach (Entry entry in entries.Values)
				functions.AppendLine(entry.Write());
			foreach (Entry entry in written.Values)
				text.AppendLine("/* hand-written, declared as: " + entry.Declaration() + " */");
			foreach (string type in mapper.Unresolved)
				text.AppendLine("/* not read, passed as 8 bytes: " + type + " */");
			text.Append(mapper.Definitions);
			text.Append(functions);

			string output = text.ToString();
			if (!File.Exists(args[1]) || File.ReadAllText(args[1]) != output)
				File.WriteAllText(args[1], output);
			Console.WriteLine($"NativeGen: {imports} imports, {entries.Count} generated, {handWritten.Count} hand-written");
			return 0;
		}

		static Entry Read(MetadataReader reader, SignatureProvider provider, CTypeMapper mapper, MethodDefinition method, MethodImport import, string name)
		{
			MethodSignature<TypeDesc> signature = method.DecodeSignature(provider, null);
			bool unicode = (import.Attributes & MethodImportAttributes.CharSetMask) == MethodImportAttributes.CharSetUnicode;
			bool preserveSig = (method.ImplAttributes & MethodImplAttributes.PreserveSig) != 0;
			var marshals = new Dictionary<int, MarshalInfo>();
			var flags = new Dictionary<int, ParameterAttributes>();
			var names = new Dictionary<int, string>();
			foreach (ParameterHandle handle in method.GetParameters())
			{
				Parameter parameter = reader.GetParameter(handle);
				marshals[parameter.SequenceNumber] = MarshalInfo.Read(reader, parameter.GetMarshallingDescriptor());
				flags[parameter.SequenceNumber] = parameter.Attributes;
				names[parameter.SequenceNumber] = reader.GetString(parameter.Name);
			}

			var entry = new Entry { Name = name };
			CType returned = Map(mapper, signature.ReturnType, marshals.GetValueOrDefault(0), unicode);
			for (int i = 0; i < signature.ParameterTypes.Length; i++)
			{
				TypeDesc type = signature.ParameterTypes[i];
				ParameterAttributes attributes = flags.GetValueOrDefault(i + 1);
				string given = names.GetValueOrDefault(i + 1);
				var param = new Entry.Param
				{
					Name = "p" + i,
					Given = given,
					Type = Map(mapper, type, marshals.GetValueOrDefault(i + 1), unicode),
					IsIntPtr = type.Kind == TypeDesc.Kinds.Primitive && (type.Primitive == PrimitiveTypeCode.IntPtr || type.Primitive == PrimitiveTypeCode.UIntPtr),
				};
				param.IsStringLike = param.IsIntPtr && Entry.LooksLikeString(given);
				param.IsFileName = (param.Type.Kind == CType.Kinds.String && param.Type.Name == "char*" || param.IsIntPtr)
					&& given != null && FileName.IsMatch(given);
				if (type.Kind == TypeDesc.Kinds.ByRef)
				{
					param.Target = Map(mapper, type.Element, marshals.GetValueOrDefault(i + 1), unicode);
					param.IsOut = (attributes & ParameterAttributes.Out) != 0 && (attributes & ParameterAttributes.In) == 0;
				}
				param.IsSelfLike = i == 0 && param.Type.Kind == CType.Kinds.Pointer && param.Target == null && !param.IsStringLike
					&& (given != null && SelfName.IsMatch(given) || signature.ParameterTypes.Length >= 2 || returned.Kind != CType.Kinds.Void);
				entry.Params.Add(param);
			}
			if (preserveSig)
			{
				entry.Return = returned;
			}
			else
			{
				// Without PreserveSig the native function returns an HRESULT and writes the value
				// through a last pointer.
				if (returned.Kind != CType.Kinds.Void)
					entry.Params.Add(new Entry.Param { Name = "p" + entry.Params.Count, Type = CType.Ptr, Target = returned, IsOut = true });
				entry.Return = CType.Scalar("int32_t", 4);
			}
			return entry;
		}

		static CType Map(CTypeMapper mapper, TypeDesc type, MarshalInfo marshal, bool unicode)
		{
			if (type.Kind == TypeDesc.Kinds.Named && mapper.IsDelegate(type))
				return CType.Ptr;
			return mapper.Map(type, marshal, unicode);
		}
	}
}
