using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Templating deserialization context that contains parameters, set throughout the templating process.
	/// Templating context can be nested, in which case the leaked context will contain leaked parameter set from all base contexts
	/// </summary>
	public class TemplateContext
	{
		/// <summary>
		/// Auto is 0, the default value of this enum type.
		/// </summary>
		public enum ExternalReferenceModeType
		{
			/// <summary>
			/// Used by default to perform a ignore external reference and set allow templates on references.
			/// In this instance a template could be applied as a reference and a template on the reference as well.
			/// </summary>
			Auto = 0,
			/// <summary>
			/// Used for ignoring any external reference and resolving the reference accordingly, hence the reference
			/// will be attached the node specified in each the reference handler for each object.
			/// </summary>
			Ignore,
			/// <summary>
			/// Used for preserving the reference path and attaching it to the object in the graph which will allow
			/// the external node referenced to be twisted and preserved during an object model merge
			/// </summary>
			Preserve,
			/// <summary>
			/// Avoids resolving any node that includes a reference to an external object model, resulting in the node
			/// beign discared by the resolver
			/// </summary>
			NotAllowed
		}

		/// <summary>
		/// SourceInstance must be an ITemplatable, because late resolution casts it without
		/// checking.
		/// </summary>
		private struct UnresolvedReference
		{
			public Object SourceInstance;
			public TNode SourceNode;
			public Object ReferencedRoot;
			public string ReferencedPath;
		}

		/// <summary>
		/// Dictionary outlining the converters based on :
		/// ClassName(type, List(TemplateConverters))
		/// </summary>
		private ConcurrentDictionary<Type, List<ITemplateConverter>> typeConverters;

		/// <summary>
		/// Contains the base template deserialization context, which is used as fallback for current context if a parameter is not found in the current context.
		/// </summary>
		private TemplateContext baseContext;

		/// <summary>
		/// List of converters to be used for Template deserialization
		/// </summary>
		private List<ITemplateConverter> converters = new List<ITemplateConverter>();

		/// <summary>
		/// List of type resolvers that can be used to resolve type name 
		/// </summary>
		private List<ITemplateTypeResolver> resolvers = new List<ITemplateTypeResolver>();

		/// <summary>
		/// Filled by AddUnresolvedReference and drained by LateResolveReferences. Entries that were
		/// attempted are removed whether or not they resolved, so a failure is reported only once.
		/// </summary>
		private List<UnresolvedReference> unresolvedReferences = new List<UnresolvedReference>();

		/// <summary>
		/// Contains the parameterset
		/// </summary>
		private Dictionary<string, object> data = new Dictionary<string, object>();

		/// <summary>
		/// The current instances branch associated with this template
		/// </summary>
		private Stack<object> instances = new Stack<object>();

		/// <summary>
		/// Node paths used for name resolution
		/// </summary>
		private Stack<TName> nodeNames = new Stack<TName>();

		/// <summary>
		/// Default error handler
		/// </summary>
		private ITemplateErrorHandler errorHandler;

		/// <summary>
		/// Default type name associated with imports
		/// </summary>
		private string defaultTypeName;

		/// <summary>
		/// Configures the context in base of another context
		/// </summary>
		/// <param name="baseContext"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TemplateContext(TemplateContext baseContext)
		{
			// This constructor copies no converters or resolvers. Only parameter, instance and
			// node-name lookups fall through to the base context.
			this.baseContext = baseContext;
		}

		/// <summary>
		/// Configures the context for the parent context
		/// </summary>
		/// <param name="defaultBase">If true, uses default context as base context. This is required for most cases</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TemplateContext(bool defaultBase = true)
		{
			// With true, the base is GlobalContext, and converters and resolvers are copied from
			// DefaultContext as a snapshot. Converters added to DefaultContext later are not seen
			// by this context. The activator builds its own contexts with false; with true they
			// would read DefaultContext while it is still being initialized.
			if (defaultBase)
			{
				this.baseContext = TemplateActivator.GlobalContext;
				this.converters.AddRange(TemplateActivator.DefaultContext.converters);
				this.resolvers.AddRange(TemplateActivator.DefaultContext.resolvers);
			}
		}

		/// <summary>
		/// Sets a value for the given key in current context
		/// </summary>
		public object this[string key]
		{
			get
			{
				// Falls through to the base contexts when this one has no such parameter.
				object value;
				if (data.TryGetValue(key, out value))
					return value;
				return baseContext?[key];
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Writes only this context's data. An existing key is overwritten, and base
				// contexts are unaffected.
				data[key] = value;
			}
		}

		/// <summary>
		/// Sets a parameter with the given key and value to current context
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Set(string key, object value)
		{
			data[key] = value;
		}

		/// <summary>
		/// Sets the current instance branch associated with the context push for modification
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PushInstance(object instance)
		{
			// Every push must be matched by PopInstance, as the converters do around each
			// conversion.
			instances.Push(instance);
		}

		public void PopInstance()
		{
			instances.Pop();
		}

		/// <summary>
		/// The converter for instances of the type: the latest added whose type the instance has,
		/// else a default converter for the type.
		/// </summary>
		public ITemplateConverter GetConverter(Type type)
		{
			typeConverters = typeConverters ?? new ConcurrentDictionary<Type, List<ITemplateConverter>>();
			var list = typeConverters.GetOrAdd(type, t =>
			{
				var found = new List<ITemplateConverter>();
				for (var i = converters.Count - 1; i >= 0; i--)
					if (converters[i].Type != null && converters[i].Type.IsAssignableFrom(t))
						found.Add(converters[i]);
				found.Add(new DefaultConverter(t));
				return found;
			});
			return list[0];
		}

		/// <summary>
		/// The type a template names, by the type resolvers, else by its full name.
		/// </summary>
		public Type ResolveType(string typeName)
		{
			foreach (var resolver in resolvers)
			{
				var type = resolver.ResolveType(typeName);
				if (type != null)
					return type;
			}
			return Type.GetType(typeName);
		}

		/// <summary>
		/// Iterates the instances in the stack sequentially until the end of the stack
		/// </summary>
		public IEnumerable<object> Instances
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Yields the most recently pushed instance first, then walks the base contexts.
				// The iteration is lazy, so pushing or popping while enumerating throws
				// InvalidOperationException.
				foreach (var instance in instances)
					yield return instance;

				// go check the lower contexts
				if (baseContext != null)
					foreach (object item in baseContext.Instances)
						yield return item;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddUnresolvedReference(Object sourceInstance, TNode sourceNode, Object referencedRoot, string referencedPath)
		{
			var unresolved = new UnresolvedReference();
			unresolved.SourceInstance = sourceInstance;
			unresolved.SourceNode = sourceNode;
			unresolved.ReferencedRoot = referencedRoot;
			unresolved.ReferencedPath = referencedPath;
			this.unresolvedReferences.Add(unresolved);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LateResolveReferences()
		{
			// Because of RemoveAt(i) followed by --i, the next entry is read at the same index.
			// Count is re-read on every pass, so entries added during resolution are handled in
			// this same call.
			for(var i=0; i < this.unresolvedReferences.Count; i++)
			{
				// Reference is already resolved at this point by other means
				if (((ITemplatable)this.unresolvedReferences[i].SourceInstance).GetReference(this.unresolvedReferences[i].SourceNode) != null)
					continue;

				TObject root = this.unresolvedReferences[i].ReferencedRoot as TObject;
				var resolved = root ?? TemplateLoader.LoadFromNamespace(this.DefaultTypeName, null);

				object target;
				if (resolved.ResolveReference(this.unresolvedReferences[i].ReferencedPath, this,
					(ITemplatable)this.unresolvedReferences[i].SourceInstance, this.unresolvedReferences[i].SourceNode,
					out target, false))
				{
					((ITemplatable)this.unresolvedReferences[i].SourceInstance).SetReference(
						this.unresolvedReferences[i].SourceNode,
						target);
				}
				else
				{
					// A failed resolution goes to the error handler.
					this.ErrorHandler.OnReferenceNotFound(this.unresolvedReferences[i].ReferencedPath);
				}

				// remove from the list as already resolved
				unresolvedReferences.RemoveAt(i);
				--i;
			}
		}

		/// <summary>
		/// Sets the referencemode used in resolving the template reference for non-template files
		/// </summary>
		public ExternalReferenceModeType ExternalReferenceMode
		{
			get
			{
				var mode = this[Constants.ContextPreseverReferenceModeKey];
				return mode is ExternalReferenceModeType ? (ExternalReferenceModeType)mode : ExternalReferenceModeType.Auto;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The mode and root are kept in the parameter set under fixed keys, like any other
				// parameter.
				data[Constants.ContextPreseverReferenceModeKey] = value;
			}
		}

		/// <summary>
		/// Sets the root reference for external external files, default is now
		/// set to the parent TObject model, but in the event changes could be made
		/// on the XtObject prior to the first Deserialize to further extend the template
		/// </summary>
		public ITemplatable ExternalReferenceRoot
		{
			get
			{
				return this[Constants.ContextPreservedReferenceRoot] as ITemplatable;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				data[Constants.ContextPreservedReferenceRoot] = value;
			}
		}

		/// <summary>
		/// Adds a template converter to be used for converting JSON/ XML to object
		/// </summary>
		/// <param name="converter"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddConverter(ITemplateConverter converter)
		{
			converters.Add(converter);
		}

		/// <summary>
		/// Adds a template type resolver that resolves namespace and type name
		/// </summary>
		/// <param name="resolver"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddTypeResolver(ITemplateTypeResolver resolver) {
			resolvers.Add(resolver);
		}

		/// <summary>
		/// Gets/sets the default error handler for current template deserialize context.
		/// During template load (caused by import tag), load context will
		/// use the same error handler unless specified.
		/// </summary>
		public ITemplateErrorHandler ErrorHandler
		{
			get
			{
				return errorHandler ?? baseContext?.ErrorHandler ?? (this != TemplateActivator.DefaultContext ? TemplateActivator.DefaultContext.ErrorHandler : null);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				errorHandler = value;
			}
		}

		/// <summary>
		/// Gets/sets default type name, which is used in resolving the type for root 
		/// node of JSON file or when importing a template
		/// </summary>
		public string DefaultTypeName
		{
			get
			{
				return defaultTypeName ?? baseContext?.DefaultTypeName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				defaultTypeName = value;
			}
		}

		/// <summary>
		/// Push the the current node TName as the context node for the user data loaded
		/// </summary>
		/// <param name="node"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PushNode(TName node)
		{
			// Must be balanced with PopNode. Popping an empty stack throws
			// InvalidOperationException.
			nodeNames.Push(node);
		}

		/// <summary>
		/// Pops the current node path or decrements the node depth by 1
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PopNode()
		{
			nodeNames.Pop();
		}

		/// <summary>
		/// Node names of the current node path
		/// </summary>
		public IEnumerable<TName> NodeNames
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Innermost node first, then the base contexts' nodes.
				foreach (var node in nodeNames)
					yield return node;

				// go check the lower contexts
				if (baseContext != null)
					foreach (var item in baseContext.NodeNames)
						yield return item;
			}
		}
	}
}
