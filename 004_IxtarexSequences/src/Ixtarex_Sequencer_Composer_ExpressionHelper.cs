/*
 * Turns expression text into tokens. TextParser is a cursor that only moves forward over the text.
 * On first use, TokenFactory finds every concrete class in this assembly that has an interface
 * named Token and files it under a name. Find then turns an operator's text into a factory, and
 * Create makes a new token from it.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Sequences
{
	public class TextParser
	{
		string text;
		int seek;

		public TextParser(string text)
		{
			this.text = text;
			seek      = 0;
		}

		public void MovePastWhitespace()
		{
			while (seek < text.Length && char.IsWhiteSpace(text[seek]))
				seek++;
		}

		public void MoveAhead()
		{
			// No bound check: past the end, EndOfText stays true and Position can exceed the
			// text's length.
			seek++;
		}

		public bool EndOfText
		{
			get
			{
				return seek >= text.Length;
			}
		}

		public int Position
		{
			get
			{
				return seek;
			}
		}
	}

	public class TokenFactory
	{
		static Dictionary<Type, TokenFactory> factories = new Dictionary<Type, TokenFactory>();
		static Dictionary<string , TokenFactory> names = new Dictionary<string, TokenFactory>();
		Type type;
		string name;

		static TokenFactory()
		{
			var assembly = Assembly.GetAssembly(typeof(TokenFactory)); // current namespace assembly

			CreateAssemblyFactories(assembly);
		}

		static void CreateAssemblyFactories(Assembly assembly)
		{

			var Types = from type in assembly.GetTypes() where !type.IsAbstract && type.IsClass && type.GetInterface("Token") != null select type;
			foreach (var type in Types)
			{
				TokenFactory factory = new TokenFactory(type);
				factories[type] = factory;
				// A later type under the same name replaces the earlier one.
				names[factory.name] = factory;
			}
		}

		TokenFactory(Type type)
		{
			this.type = type;
			var customAtts = Attribute.GetCustomAttributes(type);
			// Only the first custom attribute is checked; otherwise the type's own name is the
			// key.
			if(customAtts.Length>0 && customAtts[0] is OperatorAttribute)
			{
				var customAtt = (OperatorAttribute)customAtts[0];
				this.name = customAtt.Operator;
			}
			else
			{
				this.name = type.Name;
			}
		}

		public Type TokenType { get { return type; } }
		public string Name { get { return name; } }

		/// <summary>
		/// The factory of the token registered under name (an operator's text), or null.
		/// </summary>
		public static TokenFactory Find(string name)
		{
			TokenFactory factory;
			return names.TryGetValue(name, out factory) ? factory : null;
		}

		public Token Create()
		{
			// Needs a public parameterless constructor on the token type.
			return (Token)Activator.CreateInstance(type);
		}
	}
}
