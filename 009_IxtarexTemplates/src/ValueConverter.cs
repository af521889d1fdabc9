using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using static Ixtarex.Templates.TNode;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Parses string values by treating them to be primitive types like bool, int, long, double.
	/// For the string types, converter treats strings between double quotes as literal strings.
	/// Non-quoted strings are interpreted as node paths. Resolving node path is left to value converter.
	/// </summary>
	public class ValueConverter : ITemplateConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ValueConverter()
		{
		}

		public Type Type => typeof(TValue);

		/// <summary>
		/// Sets a value node's value from the given one, the node being the instance.
		/// </summary>
		public void SetNodeValue(object instance, TName name, object value, TemplateContext context)
		{
			var node = instance as TValue;
			if (node != null)
				node.Value = (value as TValue)?.Value ?? value;
		}
	}

	/// <summary>
	/// Implements the default generic error handler that could be used
	/// in other contexts
	/// </summary>
	class DefaultTemplateErrorHandler : ITemplateErrorHandler
	{
		/// <summary>
		/// Every callback is empty, so under this handler all template errors are dropped.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnNodeTypeNotFound(TNode node)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnPropertyNotFound(Object instance, TName name)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnReferenceNotFound(string referencePath)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnReferenceIgnored(Object instance, TName name, string path, string referee)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnTemplateException(TObject tobject, string fileName, Exception e)
		{
		}
	}

	/// <summary>
	/// Forwards each callback to the wrapped handler. While none is set, calls are dropped.
	/// </summary>
	internal class TemplateErrorHandler : ITemplateErrorHandler
	{
		/// <summary>
		/// Points to the previous error handler
		/// </summary>
		ITemplateErrorHandler eh;

		public ITemplateErrorHandler ErrorHandler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				eh = value;
			}
		}

		/// <summary>
		/// called when a type of node is not found since it is not mapped to a specific instance
		/// we do default on using up the base template error handler is not specified
		/// </summary>
		/// <param name="node"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnNodeTypeNotFound(TNode node)
		{
			eh?.OnNodeTypeNotFound(node);
		}

		/// <summary>
		/// called when a specific node on instance is not found from the TName name.
		/// Name might be any of 'NODE_STRING', 'NODE_SYMBOL' or 'NODE_NESTED' (e.g. child.grandchild.greatgrandchild...)
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="name"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnPropertyNotFound(Object instance, TName name)
		{
			eh?.OnPropertyNotFound(instance, name);
		}

		/// <summary>
		/// called when a specific reference is not found from the instance
		/// </summary>
		/// <param name="referencePath"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnReferenceNotFound(string referencePath)
		{
			eh?.OnReferenceNotFound(referencePath);
		}

		/// <summary>
		/// called when a specific reference on the instance is ignored
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="name"></param>
		/// <param name="path"></param>
		/// <param name="referee"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnReferenceIgnored(Object instance, TName name, string path, string referee)
		{
			eh?.OnReferenceIgnored(instance, name, path, referee);
		}

		/// <summary>
		/// called when an exception is encountered during either serialization, deserialization or import
		/// </summary>
		/// <param name="tobject"></param>
		/// <param name="fileName"></param>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ITemplateErrorHandler.OnTemplateException(TObject tobject, string fileName, Exception e)
		{
			eh?.OnTemplateException(tobject, fileName, e);
		}
	}

	/// <summary>
	/// Provides static methods to configure XtTemplate deserialization options to be used in TemplateLoader.
	/// </summary>
	public class TemplateActivator
	{
		/// <summary>
		/// Context that is updated globally via TemplateActivator class methods
		/// </summary>
		static TemplateContext globalContext = new TemplateContext(false);

		/// <summary>
		/// Temporary default context that is used before any converter or resolver added
		/// </summary>
		static TemplateContext defaultContext = new TemplateContext(false);

		/// <summary>
		/// List of converters used to load XtTemplate objects
		/// </summary>
		static List<ITemplateConverter> converters = new List<ITemplateConverter>();

		/// <summary>
		/// The default value converter that converts string, int, long, double, and bool primitive values and paths
		/// </summary>
		static ITemplateConverter defaultConverter = new ValueConverter();

		/// <summary>
		/// The default error handler
		/// </summary>
		static ITemplateErrorHandler defaultErrorHandler = new DefaultTemplateErrorHandler();

		/// <summary>
		/// Configures the static activator with defaults
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static TemplateActivator()
		{
			// do not dump the scenes and components types
			switch (TemplateManager.useCase)
			{
				// These use cases register no default type resolver. LibTemplate and any other
				// value register one for this assembly and namespace.
				case TemplateManager.AssetUseCase.XtGame:
				case TemplateManager.AssetUseCase.XtEditor:
				case TemplateManager.AssetUseCase.XtMaster:

					break;

				case TemplateManager.AssetUseCase.LibTemplate:
				default:
					DefaultContext.AddTypeResolver(new DefaultTemplateTypeResolver(
							Assembly.GetAssembly(typeof(TemplateActivator)),
							"Ixtarex.Templates"));
					break;
			}

			// add other converters
			DefaultContext.AddConverter(new DictionaryConverter());
			DefaultContext.AddConverter(new ListConverter());
			DefaultContext.AddConverter(new ArrayConverter());
			DefaultContext.AddConverter(new TObjectConverter());
			DefaultContext.AddConverter(new ReferenceConverter());

			// importing templates
			DefaultContext.ErrorHandler = defaultErrorHandler;
		}

		/// <summary>
		/// Gets the default type name used by global default context
		/// </summary>
		public static String DefaultTypeName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Sets the type name on DefaultContext only.
				DefaultContext.DefaultTypeName = value;
			}
		}

		/// <summary>
		/// Adds a template converter that will be used when loading XtTemplate objects.
		/// </summary>
		/// <param name="converter"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddConverter(ITemplateConverter converter)
		{
			// Contexts already built with the default base keep the converter list they copied.
			DefaultContext.AddConverter(converter);
		}

		/// <summary>
		/// Adds a template type resolver to be used when loading XtTemplate objects
		/// </summary>
		/// <param name="resolver"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddTypeResolver(ITemplateTypeResolver resolver)
		{
			// Contexts already built with the default base keep the resolver list they copied.
			DefaultContext.AddTypeResolver(resolver);
		}

		/// <summary>
		/// Readies a template for applying: records which of its nodes stand for other nodes.
		/// </summary>
		public static void Deserialize(TObject template, TemplateContext context)
		{
			var pending = new Stack<TNode>(template);
			while (pending.Count > 0)
			{
				var node = pending.Pop();
				if (node.referencingNodes != null)
					template.ReferencedNodes[node] = node.Resolve();
				foreach (var child in node)
					pending.Push(child);
			}
		}

		/// <summary>
		/// Global template context to provide a default value through utilities outside the serialize layer
		/// </summary>
		internal static TemplateContext DefaultContext
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Shared and mutable. ApplyTo without an explicit context writes its reference
				// mode and root here.
				return defaultContext;
			}
		}

		/// <summary>
		/// Global template context to provide a default value through utilities in the lowest base level possible
		/// </summary>
		internal static TemplateContext GlobalContext
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Base of every context built with the default base. It has no base of its own.
				return globalContext;
			}
		}

		/// <summary>
		/// Gets/sets the default error handler used for capturing errors during template deserialization
		/// This error handler can be overridden for custom deserialization tasks and imports.
		/// </summary>
		public static ITemplateErrorHandler DefaultErrorHandler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				globalContext.ErrorHandler = value;
				DefaultContext.ErrorHandler = value;
			}
		}
	}
}
