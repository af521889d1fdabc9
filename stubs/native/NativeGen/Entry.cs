// Part of the native stand-in's build-time generator (stubs/native): one DllImport of the built
// program, and the C function that answers it the way PLAN.md's "The native stand-in" asks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace NativeGen
{
	/// <summary>
	/// An entry point with its C signature. Its name says what it does: X_Construct* and X_Create*
	/// give a fresh handle, X_Destruct* frees it, X_SetP keeps a value that X_GetP and X_IsP give
	/// back (per handle; "_private" and the like don't count), anything else answers zero.
	/// </summary>
	sealed class Entry
	{
		public sealed class Param
		{
			public string Name;
			public CType Type;
			/// <summary>For a ref, out or in parameter: the type it points at.</summary>
			public CType Target;
			public bool IsOut;
			public bool IsSelfLike;
			public bool IsStringLike;
		}

		public string Name;
		public CType Return;
		public readonly List<Param> Params = new List<Param>();

		/// <summary>Pointer-passed values whose size the signature doesn't say, by entry point.</summary>
		static readonly Dictionary<string, int> PointedSizes = new Dictionary<string, int>
		{
			{ "GameObject_SetLocalPosition_private", 12 }, { "GameObject_GetLocalPosition_private", 12 },
			{ "GameObject_SetWorldPosition_private", 12 }, { "GameObject_GetWorldPosition_private", 12 },
			{ "GameObject_SetLocalScale_private", 12 }, { "GameObject_GetLocalScale_private", 12 },
			{ "GameObject_SetWorldScale_private", 12 }, { "GameObject_GetWorldScale_private", 12 },
			{ "GameObject_SetLocalRotation_private", 16 }, { "GameObject_GetLocalRotation_private", 16 },
			{ "GameObject_SetWorldRotation_private", 16 }, { "GameObject_GetWorldRotation_private", 16 },
		};

		static readonly Regex Verb = new Regex("^(Construct|Destruct|Create|Set|Get|Is)([A-Z0-9_]|$)");
		static readonly Regex StringName = new Regex("(name|text|path|file|string|str$|url|uri|title|label|message|language|locale|category|description)", RegexOptions.IgnoreCase);
		static readonly Regex NotStringName = new Regex("(node|handle|ptr|pointer|self|buffer|data$)", RegexOptions.IgnoreCase);

		public static bool LooksLikeString(string name)
		{
			return name != null && StringName.IsMatch(name) && !NotStringName.IsMatch(name);
		}

		/// <summary>The verb (Construct, Set, Get...) and the key that pairs a setter with its getter.</summary>
		public (string Verb, string Key, string Property) Split()
		{
			string[] tokens = Name.Split('_');
			for (int i = 1; i < tokens.Length; i++)
			{
				Match match = Verb.Match(tokens[i]);
				if (!match.Success)
					continue;
				string verb = match.Groups[1].Value;
				string property = tokens[i].Substring(verb.Length);
				IEnumerable<string> rest = tokens.Skip(i + 1).Where(t => t.Length > 0 && t != "private");
				string key = string.Join("_", tokens.Take(i).Where(t => t != "private")) + ":" + property + ":" + string.Join("_", rest);
				return (verb, key, property);
			}
			return (null, null, null);
		}

		static string Zero(CType type)
		{
			return type.Kind == CType.Kinds.Struct ? "{0}" : "0";
		}

		/// <summary>The C signature that the declaration asks for.</summary>
		public string Declaration()
		{
			string parameters = Params.Count == 0 ? "void" : string.Join(", ", Params.Select(p => p.Type.Name + " " + p.Name));
			return Return.Name + " " + Name + "(" + parameters + ")";
		}

		/// <summary>The C function: its signature and a body that answers as the class comment says.</summary>
		public string Write()
		{
			var text = new StringBuilder();
			text.Append("STANDIN_EXPORT ").AppendLine(Declaration());
			text.AppendLine("{");
			if (Return.Kind != CType.Kinds.Void)
				text.Append('\t').Append(Return.Name).Append(" result = ").Append(Zero(Return)).AppendLine(";");
			foreach (Param p in Params.Where(p => p.IsOut && p.Target != null && p.Target.Kind != CType.Kinds.Void))
				text.Append("\tif (").Append(p.Name).Append(") memset(").Append(p.Name).Append(", 0, ").Append(p.Target.Size).AppendLine(");");
			text.Append(Body());
			if (Return.Kind != CType.Kinds.Void)
				text.AppendLine("\treturn result;");
			text.AppendLine("}");
			return text.ToString();
		}

		string Body()
		{
			var (verb, key, property) = Split();
			if (verb == null)
				return "";
			bool returnsPointer = Return.Kind == CType.Kinds.Pointer;
			switch (verb)
			{
				case "Construct":
				case "Create":
					return returnsPointer ? "\tresult = standin_new_handle();\n" : "";
				case "Destruct":
					return Params.Count > 0 && Params[0].Type.Kind == CType.Kinds.Pointer ? "\tstandin_free_handle(" + Params[0].Name + ");\n" : "";
				case "Set":
					return Setter(key, property);
				default:
					return Getter(key);
			}
		}

		/// <summary>Splits off the handle: (self, value) or (value) alone.</summary>
		bool SelfAndRest(out string self, out List<Param> rest)
		{
			self = "NULL";
			rest = Params;
			if (Params.Count >= 1 && Params[0].IsSelfLike)
			{
				self = Params[0].Name;
				rest = Params.Skip(1).ToList();
				return true;
			}
			return false;
		}

		string Setter(string key, string property)
		{
			SelfAndRest(out string self, out List<Param> rest);
			if (rest.Count != 1)
				return "";
			Param value = rest[0];
			string k = "\"" + key + "\"";
			if (PointedSizes.TryGetValue(Name, out int pointed))
				return "\tif (" + value.Name + ") standin_set(" + self + ", " + k + ", " + value.Name + ", " + pointed + ");\n";
			if (value.Target != null)
				return value.Target.Kind == CType.Kinds.Void ? "" : "\tif (" + value.Name + ") standin_set(" + self + ", " + k + ", " + value.Name + ", " + value.Target.Size + ");\n";
			switch (value.Type.Kind)
			{
				case CType.Kinds.String:
					return value.Type.Name == "char*" ? "\tstandin_set_str(" + self + ", " + k + ", " + value.Name + ");\n" : "";
				case CType.Kinds.Pointer:
					if (value.IsStringLike || LooksLikeString(property))
						return "\tstandin_set_str(" + self + ", " + k + ", (const char*)" + value.Name + ");\n";
					return "\tstandin_set(" + self + ", " + k + ", &" + value.Name + ", sizeof(" + value.Name + "));\n";
				default:
					return "\tstandin_set(" + self + ", " + k + ", &" + value.Name + ", sizeof(" + value.Name + "));\n";
			}
		}

		string Getter(string key)
		{
			SelfAndRest(out string self, out List<Param> rest);
			string k = "\"" + key + "\"";
			if (rest.Count == 0 && Return.Kind != CType.Kinds.Void)
			{
				switch (Return.Kind)
				{
					case CType.Kinds.String:
						return Return.Name == "char*" ? "\tresult = standin_dup_str(" + self + ", " + k + ");\n" : "";
					case CType.Kinds.Pointer:
						return "\tresult = standin_get_ptr(" + self + ", " + k + ");\n";
					default:
						return "\tstandin_get(" + self + ", " + k + ", &result, sizeof(result));\n";
				}
			}
			if (rest.Count == 1 && Return.Kind == CType.Kinds.Void)
			{
				Param target = rest[0];
				if (PointedSizes.TryGetValue(Name, out int pointed))
					return "\tif (" + target.Name + ") standin_get(" + self + ", " + k + ", " + target.Name + ", " + pointed + ");\n";
				if (target.Target != null && target.Target.Kind != CType.Kinds.Void)
					return "\tif (" + target.Name + ") standin_get(" + self + ", " + k + ", " + target.Name + ", " + target.Target.Size + ");\n";
			}
			return "";
		}
	}
}
