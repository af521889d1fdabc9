using Newtonsoft.Json.Bson;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Templates
{
	using static TNode;
	using static TemplateContext;

	/// <summary>
	/// Defines the options for pruning template
	/// </summary>
	public struct PruningOptions
	{
		/// <summary>
		/// Apply function for node deletion on non used nodes (NODE_ADD)
		/// </summary>
		public ApplyNodeFunction DeleteUnrootedNodes;

		/// <summary>
		/// Applies function for removing the reference to the loaded template
		/// </summary>
		public ApplyNodeFunction UnbindTemplate;

		/// <summary>
		/// Applies function to remove the nodes specified in the template
		/// </summary>
		public ApplyNodeFunction DeleteUntemplatedNodes;

		/// <summary>
		/// Other pruning options
		/// </summary>
		public ApplyOptions ApplyOptions;

		/// <summary>
		/// Constructs the pruning options
		/// </summary>
		/// <param name="applyOptions"></param>
		/// <param name="deleteUnrootedNodes"></param>
		/// <param name="unbindTemplate"></param>
		/// <param name="deleteUntemplatedNodes"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PruningOptions(ApplyOptions applyOptions,
			ApplyNodeFunction deleteUnrootedNodes = null,
			ApplyNodeFunction unbindTemplate = null,
			ApplyNodeFunction deleteUntemplatedNodes = null)
		{
			// A delegate left null makes PruneInstance fall back to resetting the node.
			// default(PruningOptions) leaves every delegate null.
			DeleteUnrootedNodes = deleteUnrootedNodes;
			UnbindTemplate = unbindTemplate;
			DeleteUntemplatedNodes = deleteUntemplatedNodes;
			ApplyOptions = applyOptions;
		}

		/// <summary>
		/// Describes a function to perform some operation on a templatable object
		/// </summary>
		/// <param name="instance">the object instance</param>
		/// <param name="child">the child object instance under the parent</param>
		/// <param name="childName">the name of the node from the instance to child</param>
		/// <returns></returns>
		public delegate bool ApplyNodeFunction(ITemplatable instance, ITemplatable child, string childName);
	}
	// \endgroup API_GROUP_LOADING_RETAINING_STATE_INFO

	// \addtogroup API_GROUP_LOADING_RETAINING_STATE_INFO
	// \{
	/// <summary>
	/// Provides extensions to interfaces that implement the ITemplatable interface
	/// </summary>
	public static class TemplatableExtensions
	{
		/// <summary>
		/// Rebases a property on the current instance using a literal node path
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="instance"></param>
		/// <param name="name"></param>
		/// <param name="value"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPropertyValue<T>(this ITemplatable instance, string name, T value)
		{
			instance.SetTemplateValue(TNode.FromName(name, NodeFlags.UseTemplate), value);
		}

		/// <summary>
		/// marks the property specified as overriden to prevent templating
		/// to apply values to the specified property
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="name"></param>
		/// <param name="value"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPropertyOverriden(this ITemplatable instance, string name, bool value)
		{
			instance.SetNodeFlags(TNode.FromName(name, TNode.NodeFlags.UseTemplate), value ? Templatable.TemplateFlags.Overriden : Templatable.TemplateFlags.Dependent);
		}

		/// <summary>
		/// Resets the property to the default type value and mark it to use templating
		/// even if it was overriden
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="name"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ResetProperty(this ITemplatable instance, string name)
		{
			instance.ResetTemplateValue(TNode.FromName(name, TNode.NestedNode));
		}

		/// <summary>
		/// Resets the property to the default type value within the templateContext and mark it to use templating
		/// even if it was overriden
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="name"></param>
		/// <param name="context"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ResetProperty(this ITemplatable instance, string name, TemplateContext context)
		{
			instance.ResetTemplateValue(TNode.FromName(name, TNode.NestedNode), context);
		}

		/// <summary>
		/// Sets a string layer name to this instance for being used as separation names for different graphic properties crossing the scene
		/// the first layer is defined as the default in the instance if it was not set
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="layer"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetTemplateLayer(this ITemplatable instance, string layer)
		{
			instance.SetNodeFlags(TNode.FromName("TemplateLayer", TNode.NodeFlags.UseTemplate), Templatable.TemplateFlags.Dependent);
			instance.TemplateLayer = layer;
		}

		/// <summary>
		/// Resets the top level fixed and dynamic tree to break the chain from previous templates
		/// this method is slow and will run a entire node cycle through the tree
		/// </summary>
		/// <param name="instance"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void BreakTopLevelTemplate(this ITemplatable instance)
		{
			// Children are detached first. Then this instance's overridden flags are restored and
			// its LastTemplate is cleared.
			instance.BreakTree();
			instance.PruneTemplate();
		}

		/// <summary>
		/// Breaks the fixed and dynamic chain from the parent templates
		/// the method will break the specified property rather than the entire template
		/// this method is slow and will run a entire node cycle through the tree
		/// </summary>
		/// <param name="instance"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void BreakTree(this ITemplatable instance)
		{
			// set no template and dirty state in every template included in the tree
			foreach (var item in instance.GetChildrenOverrides())
			{
				// The traversal is depth-first, so grandchildren lose their parent link before the
				// child does. Entries without a templatable instance are skipped.
				if (item.TemplatableInstance == null)
					continue;

				item.TemplatableInstance.BreakTree();

				item.TemplatableInstance.ParentTemplate = null;
				item.TemplatableInstance.ParentPropertyName = null;
			}
		}

		/// <summary>
		/// Removes the property overriden flag for all the nodes included in the template
		/// The method could accept NESTED_NODE wildcards
		/// </summary>
		/// <param name="instance"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void PruneTemplate(this ITemplatable instance)
		{
			// For each template node, flags change as follows. A wildcard makes every child with
			// no flags Dependent. An exact Overriden becomes Dependent. An exact SoftOverriden
			// becomes Soft. Combined flags such as Overriden|RefNode are left as they are, because
			// only the wildcard test uses HasFlag.
			var template = instance.LastTemplate;
			bool foneDone = false;
			if (template != null)
			{
				foreach (var item in template.Nodes)
				{
					var find = instance.GetTemplateFlags(item.Key);
					if (find.HasFlag(Templatable.TemplateFlags.Wildcard))
						foreach (var q in instance.GetChildrenNames())
						{
							var childFlags = instance.GetTemplateFlags(new TName(q.NodeName, NestedNode));
							if (childFlags == Templatable.TemplateFlags.None)
								instance.SetNodeFlags(new TName(q.NodeName, NestedNode), Templatable.TemplateFlags.Dependent);
						}
					else if (find == Templatable.TemplateFlags.Overriden)
						instance.SetNodeFlags(item.Key, Templatable.TemplateFlags.Dependent);
					else if (find == Templatable.TemplateFlags.SoftOverriden)
						instance.SetNodeFlags(item.Key, Templatable.TemplateFlags.Soft);

					foneDone = true;
				}
			}

			if (foneDone == false)
			{
				template = instance.LastTemplate;
				if (template != null)
				{
					foreach (var item in template.Nodes)
					{
						var find = instance.GetTemplateFlags(item.Key);
						if (find.HasFlag(Templatable.TemplateFlags.Wildcard))
							foreach (var q in instance.GetChildrenNames())
							{
								var childFlags = instance.GetTemplateFlags(new TName(q.NodeName, NestedNode));
								if (childFlags == Templatable.TemplateFlags.None)
									instance.SetNodeFlags(new TName(q.NodeName, NestedNode), Templatable.TemplateFlags.Dependent);
							}
						else if (find == Templatable.TemplateFlags.Overriden)
							instance.SetNodeFlags(item.Key, Templatable.TemplateFlags.Dependent);
						else if (find == Templatable.TemplateFlags.SoftOverriden)
							instance.SetNodeFlags(item.Key, Templatable.TemplateFlags.Soft);
					}
				}
			}

			// remove previous template
			instance.LastTemplate = null;
		}

		/// <summary>
		/// Cuts the node dependences chain from the templated 
		/// the node is soft overriden hence the template is no longer sensitive to changes
		/// in the template node the element points to
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="template"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void PruneTemplate(this ITemplatable instance, TObject template)
		{
			// Each referenced node is handled in one of three ways. A templatable child has its
			// subtree detached. A reference-stored node has its reference nulled. Any other node
			// has its value cleared.
			foreach (var item in template.ReferencedNodes)
			{
				// take the children object and break the tree at the node
				// that's because few users apply the prune directly from the object in the scene
				if (instance.GetLithSetValue(item.Key)?.TemplatableInstance is ITemplatable child)
					child.BreakTree();
				else if (item.Key.NodeStorageType == NodeStorage.Reference)
					// that's for reference, very "not" recommended to use references in the template engine
					// at least not dynamic references, rather write a component that checks the state
					// at each end-of-frame and repositions appropiately the object
					instance.SetReference(item.Key, null);
				else
					// that's for a generic node unexistent as a reference itself only attached to
					// a property in the chain. Can't override a property like boolean or int
					instance.SetTemplateValue<System.Type>(item.Key, null);
			}
		}

		/// <summary>
		/// Brings the properties from the template while keeping the existent properties intact
		/// the method applies a soft application of the flags in the TObject to the instance
		/// while overriding the node state tree
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="template"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ApplyTo(this ITemplatable instance, TObject template, TemplateContext context = null)
		{
			// Without a context, the shared DefaultContext is used, and its reference mode and
			// root are changed for every later user. They are reset to Auto and null only when the
			// first phase completes normally.
			if (context == null)
				context = TemplateActivator.DefaultContext;

			// Preserve keeps external reference paths while deserializing and applying, with the
			// template as their root.
			context.ExternalReferenceMode = ExternalReferenceModeType.Preserve;
			context.ExternalReferenceRoot = template;

			// the apply method only applies to the lowest template from the model
			TemplateActivator.Deserialize(template, context);
			// SkipObjectGraph keeps ApplyTo from setting instance.ParentTemplate.
			template.ApplyTo(instance, ApplyOptions.Default | ApplyOptions.SkipObjectGraph, context);

			// apply the actual object references from the template
			foreach (var item in context.Instances)
				if (item is ITemplatable obj)
					foreach (var child in obj.GetChildrenOverrides())
						if (child.Flags.HasFlag(Templatable.TemplateFlags.RefNode))
							if (child.Value is ReferenceValue refVal)
							{
								// The referred object's "Self" property value is stored, and the
								// node is flagged Overriden|RefNode so that later template passes
								// leave it alone. The continue only moves on to the next child.
								if (refVal.Reference is ITemplatable referredInstance)
								{
									obj.SetPropertyValue(child.Name, referredInstance.GetType().GetProperty("Self").GetValue(referredInstance));
									obj.SetTemplateFlags(child.Name, Templatable.TemplateFlags.Overriden | Templatable.TemplateFlags.RefNode);
									continue;
								}
							}

			context.ExternalReferenceMode = ExternalReferenceModeType.Auto;
			context.ExternalReferenceRoot = null;
			// Late resolution runs after the mode is back to Auto, so deferred references resolve
			// under Auto rules.
			context.LateResolveReferences();

			// the objects are perceived as external pointers hence to apply the actual object
			foreach (var item in context.Instances)
				if (item is ITemplatable obj)
					foreach (var child in obj.GetChildrenOverrides())
					{
						if (child.Flags.HasFlag(Templatable.TemplateFlags.ClassNode))
						{
							if (child.Value is ReferenceValue rv)
							{
								// If the array node pointed to is already among the template's
								// referenced nodes, the child is skipped. Otherwise the inner
								// reference's path is copied to the outer one.
								if (rv.Reference is ReferenceValue rv2 && rv2.NodeIsArray)
								{
									// reference pointer toward the array
									string path = rv2.ReferencedPath;
									TNode[] nodes = TNode.FromPath(path, template);
									if (template.ReferencedNodes.ContainsKey(nodes[nodes.Length - 1]))
										continue;

									// fallback to update
									rv.ReferencedPath = rv2.ReferencedPath;
								}
							}

							// an indicator for preventing further execution
							// by now we just relocated it and never flag as value node or value collection
							System.Reflection.PropertyInfo info = obj.GetType().GetProperty(child.Name);
							// When the property exists, the value is taken from the instance child
							// of the same name and written. This always ends handling for that
							// child.
							if (info != null)
							{
								// structural reference trough an object model
								object value = instance.GetLithSetValue(child.Name)?.TemplatableInstance;
								obj.SetPropertyValue(child.Name, value);
								continue;
							}

							// reflection failed or iterator with cast failed because of structural errors
							System.Diagnostics.Debug.WriteLine($"WARNNING(TeObject): Reflection failed to find class node object to reapply data for property [{child.Name} -> {child.Value}] on following structure {obj}");
						}

						// value node
						if (child.Flags.HasFlag(Templatable.TemplateFlags.ValueNode))
						{
							if (child.Value is ReferenceValue refVal)
							{
								// The first literal child of the referenced node determines the
								// conversion target. For String storage, that is the named
								// property's type.
								if (template.ReferencedNodes.TryGetValue(TNode.FromName(child.Name, nodeType: NodeStorage.Index), out var rootNode))
									if (rootNode.NodeLit.Length > 0)
									{
										var deref = rootNode.NodeLit[0];
										System.Type state = obj.GetType();
										switch (deref.NodeStorageType)
										{
											case NodeStorage.String: state = state.GetProperty(deref.NodeName).PropertyType; break;

											case NodeStorage.Index:
												{
													int slot = int.Parse(deref.NodeName);
													if (state.FullName.Contains("System.Collections.Generic.List"))
														state = state.GenericTypeArguments[0];
													else if (state.FullName.Contains("System.Collections.Generic.Dictionary"))
														state = state.GenericTypeArguments[1];
													else break;
												}
												break;

											default: System.Diagnostics.Debug.WriteLine("WARNNING(TObject): Unsupported conversion from external reference to node pointer"); break;
										}

										// The stored reference is preferred, and the string value
										// is used when it is null. Convert.ChangeType needs an
										// IConvertible source unless the value already has the
										// target type.
										object val = Convert.ChangeType(instance.GetReference(rootNode.ChildNode) ?? instance.GetValue<string>(rootNode.ChildNode), state);

										// With a referenced path, the write goes to a combined
										// node: the child name with the path's first node
										// attached. ClassNode stores a reference and ValueNode
										// stores a value. With neither flag nothing is written,
										// yet the property is still marked overridden.
										if (refVal.ReferencedPath != null)
										{
											TNode create = TNode.FromName(child.Name, nodeType: NodeStorage.Index);
											create.ChildNode = TNode.FromPath(refVal.ReferencedPath, template)[0];

											var type = instance.GetTemplateFlags(create);
											if (type.HasFlag(Templatable.TemplateFlags.ClassNode))
												instance.SetReference(create, val);
											else if (type.HasFlag(Templatable.TemplateFlags.ValueNode))
												instance.SetTemplateValue(create, val);

											obj.SetPropertyOverriden(child.Name, true);
											continue;
										}

										// workaround for the case when the value node is not found
										// other algorithm for value node assignment here
										System.Type part = obj.GetType();
										if (deref.NodeStorageType == NodeStorage.Reference)
											part = part.GetProperty(rootNode.ParentNode.NodeName).PropertyType;

										var name = rootNode.NodeName.Split('.');
										for (int n = 1; n < name.Length - 1; ++n)
											part = part.GetProperty(name[n]).PropertyType;

										part = part.GetProperty(name[name.Length - 1]).PropertyType;
										val = Convert.ChangeType(instance.GetReference(rootNode.ChildNode) ?? instance.GetValue<string>(rootNode.ChildNode), part);
										obj.SetPropertyValue(child.Name, val);
										obj.SetPropertyOverriden(child.Name, true);
										continue;
									}
							}

							// Top-level value nodes are copied directly through their symbol node.
							if (child.Flags.HasFlag(Templatable.TemplateFlags.TopValueNode))
							{
								// direct symbol node assignment
								instance.CopyValueForNode(child.Name, obj, TNode.FromName(child.Name, nodeType: TNode.NodeStorage.Symbol));
								continue;
							}

							// reflection failed or iterator with cast failed because of structural errors
							System.Diagnostics.Debug.WriteLine($"WARNNING(TeObject): Reflection failed to find value node object to reapply data for property [{child.Name} -> {child.Value}] on following structure {obj}");
						}
					}
		}

		/// <summary>
		/// Prunes the instance from overriden or soft properties that not match the model flags
		/// it could also prune a dependent template from a parent
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="options"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PruneInstance(this ITemplatable instance, PruningOptions options = default(PruningOptions))
		{
			// apply pruning techniques in the child chain
			var template = instance.LastTemplate;
			// The template-level pruning runs before the children. The children are pruned even
			// when this instance has no template.
			if (template != null)
				instance.PruneInstance(template, options);

			// prune the children
			foreach (var item in instance.GetChildrenNames())
			{
				item.TemplatableInstance?.PruneInstance(options);
			}
		}

		/// <summary>
		/// Prunes the template from the root parent
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="template"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void PruneInstance(this ITemplatable instance, TObject template, PruningOptions options)
		{
			// perform a removal of the overriden nodes tree
			instance.RemoveOverriden();

			// check if the current template list has something to be tested in the subest
			if (template.ReferencedNodes.Count > 0)
			{
				// this routine will remove all the outliers within the template property chain
				// and therefrom transform them to only actual instance branches that were inherited
				foreach (var item in instance.GetChildrenNames())
				{
					// find the tree of the node specified in the list
					var node = instance.GetTemplateFlags(new TName(item.NodeName, NodeStorage.Nested));

					// if the node wasn't found run a wildcard detection for the classes
					bool classwild = template.Nodes.Where(q => q.Key.ToString().Contains("CLASS")
						&& q.Key.ToString().Contains("*")).Any();

					// Only nodes whose flags are exactly ClassNode qualify, and only when the
					// template has no class wildcard. A delegate that returns true keeps the node.
					if (node == Templatable.TemplateFlags.ClassNode && classwild == false)
					{
						// remove nodes that were not rooted in the new hierarchy that were classes
						// and exists actually within the ITemplatable object interface
						// that means the node exists as a class-type node and the template level is pointing
						// to a referenced node of class-type as well
						if (template.ReferencedNodes.ContainsKey(new TName(item.NodeName, TNode.NodeStorage.Index)))
							if (options.DeleteUnrootedNodes == null || options.DeleteUnrootedNodes?.Invoke(instance, item.TemplatableInstance, null) == false)
								instance.ResetTemplateValue(new TName(item.NodeName, TNode.NodeStorage.Nested));
					}

					// get only the node string types belonging name types
					var pointed = template.ReferencedNodes
						.Where(q =>
						{
							// Because && binds tighter than ||, the rule depends on whether a
							// delegate is set. With no delegate, entries are kept when the
							// culture-sensitive comparison puts the child's name before the key.
							// With a delegate, the comparison is ignored and entries are kept
							// where the delegate returns false. The query is lazy, so the delegate
							// runs once per enumeration.
							node = instance.GetTemplateFlags(new TName(item.NodeName, TNode.NodeStorage.Nested));
							if ((node.HasFlag(Templatable.TemplateFlags.ValueNode) ||
								node.HasFlag(Templatable.TemplateFlags.ClassNode))
								&& q.Key.NodeLit.Length > 0)
							{
								int result = item.NodeName.CompareTo(q.Key.NodeName);
								if (result < 0 && options.DeleteUntemplatedNodes == null ||
									options.DeleteUntemplatedNodes?.Invoke(instance, item.TemplatableInstance, null) == false)
									return true;
							}

							return false;
						})
						.Where(s => s.Key.NodeLit[0].NodeStorageType == TNode.NodeStorage.String)
						.Select(k => (k.Key.NodeName, k.Value.NodeName));

					// With a class wildcard, each matching referenced name is reset individually.
					if (classwild)
						foreach (var ty in pointed)
							instance.ResetTemplateValue(new TName(ty.Item1, TNode.NodeStorage.Nested));

					// verify if they are not root child or not class, if so delete them from actual instance
					// keep going until there are no further node left to delete or nothing left to check anymore
					if (pointed.Count() > 0)
					{
						// A single match resets the whole child node unless the delegate returns
						// true.
						if (options.DeleteUntemplatedNodes == null || options.DeleteUntemplatedNodes?.Invoke(instance, item.TemplatableInstance, null) == false)
							instance.ResetTemplateValue(new TName(item.NodeName, TNode.NodeStorage.Nested));
					}
				}
			}
		}

		/// <summary>
		/// Unreference a template 
		/// </summary>
		/// <param name="instance"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UnbindTemplate(this ITemplatable instance)
		{
			// set the nodes to not be reverted ever
			instance.SetNodeFlagsForChildren(instance, Templatable.TemplateFlags.Overriden);
			// Every child is marked overridden before the link to the template is cleared, so
			// values kept from the template are not reverted later.
			instance.ParentTemplate = null;
		}

		/// <summary>
		/// Applies all the settings specified in the TObject to the instance
		/// ignoring all dirty settings that were manually set
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="template"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ApplyTo(this TObject template, ITemplatable instance,
			ApplyOptions options = ApplyOptions.Default,
			TemplateContext context = null)
		{
			// The options are stored in the context so that converters called during apply can
			// read them.
			ApplyContext applyContext = new ApplyContext();
			if (context == null)
				context = TemplateActivator.DefaultContext;

			context[Constants.ContextApplyOptionsKey] = options;

			TemplateActivator.Deserialize(template, context);

			// Every mode except Ignore passes the template's referenced nodes along as preserved
			// external references.
			bool external = context.ExternalReferenceMode != ExternalReferenceModeType.Ignore;

			// set the reference template
			if ((options & ApplyOptions.SkipObjectGraph) == 0)
				instance.ParentTemplate = template;

			foreach (var item in template.NodeChildren)
				applyContext.SetNodeValue(template, instance, item.Key, item.Value, context,
					preservedExternalReferences:external ? template.ReferencedNodes : null);

			// Only in Preserve mode. Only the first templatable instance on the context stack
			// other than the target is processed, because the loop breaks after it.
			if (context.ExternalReferenceMode == ExternalReferenceModeType.Preserve)
				foreach (var item in context.Instances)
					if (item != instance)
						if (item is ITemplatable)
						{
							// perform relocation of references
							var refNodes = applyContext.GetExternalNodePaths(template, item as ITemplatable);

							foreach (var node in refNodes)
							{

								var prop = node;
								// Names without "NODE" are rebuilt as symbol nodes. Names with a
								// symbol child are matched by that child.
								if (prop.ToString().Contains("NODE") == false)
									prop = TNode.FromName(node.NodeName, TNode.NodeStorage.Symbol);
								else if (prop.ChildNode?.NodeType == TNode.NodeStorage.Symbol)
									prop = prop.ChildNode;

								// The item takes over the instance's ParentTemplate only where the
								// instance has not overridden the node.
								if (instance.GetNodeFlags(prop).HasFlag(Templatable.TemplateFlags.Overriden) == false)
									(item as ITemplatable).ParentTemplate = instance.ParentTemplate;
							}

							// perform relocation of values
							refNodes = applyContext.GetExternalNodePaths(item as ITemplatable, template);
							foreach (var node in refNodes)
								if (node.NodeType == TNode.NodeStorage.Symbol)
								{
									TNode copyNode = TNode.FromName(node.NodeName, TNode.NodeStorage.Symbol);
									if (template.ReferencedNodes.TryGetValue(copyNode, out var apply))
									{
										object value = context.ExternalReferenceRoot
											.GetTemplateValue<object>(apply.ParentNode.NodeName, context);

										// When the first literal child's name parses as an
										// integer, for example "2", element 2 replaces the array.
										// An index outside the array throws
										// IndexOutOfRangeException.
										if (value is object[] array)
											if (apply.ParentNode.NodeLit.Length > 0 &&
												int.TryParse(apply.ParentNode.NodeLit[0].NodeName, out int slot))
												value = array[slot];

										// The value is written only when both sides are non-null
										// and the value is a value type. It is then flagged
										// Overriden|ValueNode so that template passes do not
										// revert it.
										if (value != null && instance.GetTemplateValue<object>(apply.ParentNode.NodeName, context) != null)
										{
											var another = value.GetType();
											if (another.IsValueType)
											{
												// convert and reapply the value template
												value = Convert.ChangeType(value, another);
												instance.SetPropertyValue(apply.ParentNode.NodeName, value);
												instance.SetNodeFlags(apply.ParentNode,
													Templatable.TemplateFlags.Overriden | Templatable.TemplateFlags.ValueNode);
											}
										}
									}
								}
							break;
						}
		}
	}
}
