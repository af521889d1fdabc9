// Part of the native stand-in's build-time generator (stubs/native): one DllImport of the built
// program, and the C function that answers it.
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
	/// back (per handle; "_private" and the like don't count), anything else answers zero; a
	/// function put in its place by standin_set_override answers instead.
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
			/// <summary>The parameter's name in the declaration.</summary>
			public string Given;
			public bool IsSelfLike;
			/// <summary>An IntPtr: a handle, or a string or block the caller made.</summary>
			public bool IsIntPtr;
			/// <summary>An IntPtr whose name says it holds a string.</summary>
			public bool IsStringLike;
			/// <summary>A string naming a file.</summary>
			public bool IsFileName;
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
			{ "RigidBody2D_SetPosition_private", 8 }, { "RigidBody2D_GetPosition_private", 8 },
			{ "RigidBody2D_SetLinearVelocity", 8 }, { "RigidBody2D_GetLinearVelocity", 8 },
			{ "RigidBody2D_SetContinuousForce", 8 }, { "RigidBody2D_GetContinuousForce", 8 },
			{ "TargetJoint2D_SetAnchor", 8 }, { "TargetJoint2D_GetAnchor", 8 },
			{ "TargetJoint2D_SetTarget", 8 }, { "TargetJoint2D_GetTarget", 8 },
			{ "PhysicsBox2D_SetGravity", 8 }, { "PhysicsBox2D_GetGravity", 8 },
			{ "BoxCollider2D_SetSize_private", 8 }, { "BoxCollider2D_GetSize_private", 8 },
		};

		static readonly Regex Verb = new Regex("^(Construct|Destruct|Create|Set|Get|Is)([A-Z0-9_]|$)");
		static readonly Regex StringName = new Regex("(name|text|path|file|string|str$|url|uri|title|label|message|language|locale|category|description|key|property)", RegexOptions.IgnoreCase);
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
			text.Append(Override());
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

		/// <summary>
		/// The call of the function that standin_set_override put in this entry's place, if any, with
		/// the same arguments; its result is the entry's.
		/// </summary>
		string Override()
		{
			string types = Params.Count == 0 ? "void" : string.Join(", ", Params.Select(p => p.Type.Name));
			string arguments = string.Join(", ", Params.Select(p => p.Name));
			var text = new StringBuilder();
			text.AppendLine("\tstatic StandinOverride* slot;");
			text.Append('\t').Append(Return.Name).Append(" (*override)(").Append(types).Append(") = (")
				.Append(Return.Name).Append(" (*)(").Append(types).Append("))standin_override(&slot, \"").Append(Name).AppendLine("\");");
			text.AppendLine("\tif (override)");
			if (Return.Kind == CType.Kinds.Void)
				text.Append("\t{\n\t\toverride(").Append(arguments).Append(");\n\t\treturn;\n\t}\n");
			else
				text.Append("\t\treturn override(").Append(arguments).Append(");\n");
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
					if (!returnsPointer)
						return "";
					// Made from files: only when they are there, so that a missing one takes the
					// caller's missing-file path.
					var files = Params.Where(p => p.IsFileName).Select(p => "standin_file_exists((const char*)" + p.Name + ")").ToList();
					return files.Count == 0 ? "\tresult = standin_new_handle();\n" : "\tif (" + string.Join(" && ", files) + ")\n\t\tresult = standin_new_handle();\n";
				case "Destruct":
					return Params.Count > 0 && Params[0].Type.Kind == CType.Kinds.Pointer ? "\tstandin_free_handle(" + Params[0].Name + ");\n" : "";
				case "Set":
					return Setter(key, property);
				case "Is" when property == "Equal" && Params.Count == 2:
					// Two handles are equal when they are the same one.
					return "\tresult = " + Params[0].Name + " == " + Params[1].Name + ";\n";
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

		/// <summary>
		/// The key: a literal, or, for a value kept per index (a name, a number), one that the
		/// function composes at run time from the index arguments. False when an index can't be
		/// written into a key.
		/// </summary>
		static bool KeyFor(string key, List<Param> index, StringBuilder prologue, out string keyExpression)
		{
			keyExpression = "\"" + key + "\"";
			if (index.Count == 0)
				return true;
			var format = new StringBuilder(key);
			var arguments = new List<string>();
			foreach (Param p in index)
			{
				if (p.Target != null || p.Type.Kind == CType.Kinds.Struct || p.Type.Kind == CType.Kinds.String && p.Type.Name != "char*")
					return false;
				if (p.Type.Kind == CType.Kinds.String || p.Type.Kind == CType.Kinds.Pointer && p.IsStringLike)
				{
					format.Append("|%s");
					arguments.Add(p.Name + " ? (const char*)" + p.Name + " : \"\"");
				}
				else if (p.Type.Kind == CType.Kinds.Pointer)
				{
					format.Append("|%p");
					arguments.Add(p.Name);
				}
				else if (p.Type.Name == "float" || p.Type.Name == "double")
				{
					format.Append("|%.9g");
					arguments.Add("(double)" + p.Name);
				}
				else
				{
					format.Append("|%lld");
					arguments.Add("(long long)" + p.Name);
				}
			}
			prologue.Append("\tchar key[1024];\n\tsnprintf(key, sizeof(key), \"").Append(format).Append("\", ").Append(string.Join(", ", arguments)).Append(");\n");
			keyExpression = "key";
			return true;
		}

		string Setter(string key, string property)
		{
			SelfAndRest(out string self, out List<Param> rest);
			if (rest.Count == 0)
				return "";
			Param value = rest[rest.Count - 1];
			var text = new StringBuilder();
			if (!KeyFor(key, rest.Take(rest.Count - 1).ToList(), text, out string keyExpression))
				return "";
			if (PointedSizes.TryGetValue(Name, out int pointed))
				return text + "\tif (" + value.Name + ") standin_set(" + self + ", " + keyExpression + ", " + value.Name + ", " + pointed + ");\n";
			if (value.Target != null)
				return value.Target.Kind == CType.Kinds.Void ? "" : text + "\tif (" + value.Name + ") standin_set(" + self + ", " + keyExpression + ", " + value.Name + ", " + value.Target.Size + ");\n";
			switch (value.Type.Kind)
			{
				case CType.Kinds.String:
					return value.Type.Name == "char*" ? text + "\tstandin_set_str(" + self + ", " + keyExpression + ", " + value.Name + ");\n" : "";
				case CType.Kinds.Pointer:
					if (value.IsStringLike || value.IsIntPtr && LooksLikeString(property))
						return text + "\tstandin_set_str(" + self + ", " + keyExpression + ", (const char*)" + value.Name + ");\n";
					return text + "\tstandin_set(" + self + ", " + keyExpression + ", &" + value.Name + ", sizeof(" + value.Name + "));\n";
				default:
					return text + "\tstandin_set(" + self + ", " + keyExpression + ", &" + value.Name + ", sizeof(" + value.Name + "));\n";
			}
		}

		string Getter(string key)
		{
			SelfAndRest(out string self, out List<Param> rest);
			var text = new StringBuilder();
			if (Return.Kind != CType.Kinds.Void)
			{
				// A last argument named as the default is the answer when nothing was kept.
				Param fallback = rest.Count > 0 && rest[rest.Count - 1].Given != null && rest[rest.Count - 1].Given.IndexOf("default", StringComparison.OrdinalIgnoreCase) >= 0
					&& rest[rest.Count - 1].Type.Name == Return.Name && rest[rest.Count - 1].Target == null ? rest[rest.Count - 1] : null;
				if (fallback != null)
				{
					rest = rest.Take(rest.Count - 1).ToList();
					text.Append("\tresult = ").Append(fallback.Name).Append(";\n");
				}
				if (!KeyFor(key, rest, text, out string keyExpression))
					return "";
				switch (Return.Kind)
				{
					case CType.Kinds.String:
						return Return.Name == "char*" ? text + "\tresult = standin_dup_str(" + self + ", " + keyExpression + ");\n" : "";
					case CType.Kinds.Pointer:
						return text + "\tresult = standin_get_ptr(" + self + ", " + keyExpression + ");\n";
					default:
						return text + "\tstandin_get(" + self + ", " + keyExpression + ", &result, sizeof(result));\n";
				}
			}
			if (rest.Count >= 1)
			{
				Param target = rest[rest.Count - 1];
				int size = PointedSizes.TryGetValue(Name, out int pointed) ? pointed
					: target.Target != null && target.Target.Kind != CType.Kinds.Void ? target.Target.Size : 0;
				if (size == 0 || !KeyFor(key, rest.Take(rest.Count - 1).ToList(), text, out string keyExpression))
					return "";
				return text + "\tif (" + target.Name + ") standin_get(" + self + ", " + keyExpression + ", " + target.Name + ", " + size + ");\n";
			}
			return "";
		}
	}
}
