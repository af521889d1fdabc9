using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Templates
{
	/// <summary>
	/// An object that templates are applied to. Its properties are the template's nodes; each
	/// node keeps flags (overridden by hand, following the template, ...). The members have
	/// working defaults over the object's public properties and fields, which an implementer may
	/// replace.
	/// </summary>
	public interface ITemplatable
	{
		/// <summary>
		/// The per-instance template state of implementers that keep none of their own.
		/// </summary>
		private class TemplatableState
		{
			public Dictionary<TName, Templatable.TemplateFlags> Flags = new Dictionary<TName, Templatable.TemplateFlags>(TName.Comparer);
			public Dictionary<TName, object> References = new Dictionary<TName, object>(TName.Comparer);
			public Dictionary<string, ITemplatable> Children = new Dictionary<string, ITemplatable>();
			public TObject Template;
			public TObject ParentTemplate;
			public TObject LastTemplate;
			public string ParentPropertyName;
			public string TemplateLayer;
			public ITemplateConverter TemplateConverter;
		}

		private static ConditionalWeakTable<ITemplatable, TemplatableState> states = new ConditionalWeakTable<ITemplatable, TemplatableState>();

		private TemplatableState State => states.GetValue(this, key => new TemplatableState());

		TObject DefaultTemplate => null;

		TObject Template { set { State.Template = value; } }

		ITemplateConverter TemplateConverter { set { State.TemplateConverter = value; } }

		string TemplateLayer { get { return State.TemplateLayer; } set { State.TemplateLayer = value; } }

		/// <summary>
		/// The template the instance was built from and follows.
		/// </summary>
		TObject ParentTemplate { get { return State.ParentTemplate; } set { State.ParentTemplate = value; if (value != null) State.LastTemplate = value; } }

		/// <summary>
		/// The template applied last.
		/// </summary>
		TObject LastTemplate { get { return State.LastTemplate; } set { State.LastTemplate = value; } }

		string ParentPropertyName { get { return State.ParentPropertyName; } set { State.ParentPropertyName = value; } }

		void SetTemplateChild(string name, ITemplatable child)
		{
			State.Children[name] = child;
			if (child != null)
				child.ParentPropertyName = name;
		}

		void SetTemplateValue<T>(TNode node, T value, TemplateContext context = null)
		{
			var name = KeyOf(node);
			WriteMember(this, name.Name, value);
		}

		T GetTemplateValue<T>(TNode node, TemplateContext context = null)
		{
			var name = KeyOf(node);
			var value = ReadMember(this, name.Name);
			return value is T ? (T)value : default(T);
		}

		T GetValue<T>(TNode node)
		{
			var name = KeyOf(node);
			return GetTemplateValue<T>(name);
		}

		void SetNodeFlags(TNode node, Templatable.TemplateFlags flags)
		{
			var name = KeyOf(node);
			State.Flags[name] = flags;
		}

		void SetTemplateFlags(TNode node, Templatable.TemplateFlags flags)
		{
			var name = KeyOf(node);
			SetNodeFlags(name, flags);
		}

		Templatable.TemplateFlags GetNodeFlags(TNode node)
		{
			var name = KeyOf(node);
			Templatable.TemplateFlags flags;
			return State.Flags.TryGetValue(name, out flags) ? flags : Templatable.TemplateFlags.None;
		}

		Templatable.TemplateFlags GetTemplateFlags(TNode node)
		{
			var name = KeyOf(node);
			return GetNodeFlags(name);
		}

		void SetNodeFlagsForChildren(ITemplatable instance, Templatable.TemplateFlags flags)
		{
			foreach (var child in instance.GetChildrenNames())
				instance.SetNodeFlags(child.NodeName, flags);
		}

		/// <summary>
		/// Puts the member back to its type's default value and lets templates set it again.
		/// </summary>
		void ResetTemplateValue(TNode node, TemplateContext context = null)
		{
			var name = KeyOf(node);
			var type = MemberType(GetType(), name.Name);
			if (type != null)
				WriteMember(this, name.Name, type.IsValueType ? Activator.CreateInstance(type) : null);
			State.References.Remove(name);
			SetNodeFlags(name, Templatable.TemplateFlags.Dependent);
		}

		/// <summary>
		/// The named nodes that the instance has: those with flags, its templatable children, and
		/// those of its template.
		/// </summary>
		IEnumerable<TemplatableChild> GetChildrenNames()
		{
			var names = new List<string>();
			foreach (var name in State.Flags.Keys.Select(k => k.Name).Concat(State.Children.Keys).Concat(ParentTemplate?.Select(n => n.NodeName) ?? Enumerable.Empty<string>()))
				if (name != null && !names.Contains(name))
					names.Add(name);
			return names.Select(name => GetLithSetValue(name)).ToList();
		}

		IEnumerable<TemplatableChild> GetChildrenOverrides()
		{
			return GetChildrenNames();
		}

		/// <summary>
		/// The node of that name: its value, flags and templatable instance.
		/// </summary>
		TemplatableChild GetLithSetValue(TNode node)
		{
			var name = KeyOf(node);
			object value;
			if (!State.References.TryGetValue(name, out value))
				value = ReadMember(this, name.Name);
			ITemplatable child;
			if (!State.Children.TryGetValue(name.Name ?? string.Empty, out child))
				child = value as ITemplatable;
			return new TemplatableChild(name.Name, value, GetNodeFlags(name), child);
		}

		void SetReference(TNode node, object value)
		{
			var name = KeyOf(node);
			State.References[name] = value;
			var type = MemberType(GetType(), name.Name);
			if (type != null && (value == null || type.IsInstanceOfType(value)))
				WriteMember(this, name.Name, value);
		}

		object GetReference(TNode node)
		{
			var name = KeyOf(node);
			object value;
			return State.References.TryGetValue(name, out value) ? value : null;
		}

		/// <summary>
		/// Clears every overridden mark, so templates set those nodes again.
		/// </summary>
		void RemoveOverriden()
		{
			foreach (var name in State.Flags.Keys.ToList())
				State.Flags[name] &= ~(Templatable.TemplateFlags.Overriden | Templatable.TemplateFlags.SoftOverriden);
		}

		void CopyValueForNode(string name, object target, TNode node)
		{
			WriteMember(target, node?.NodeName ?? name, ReadMember(this, name));
		}

		/// <summary>
		/// The name a node stands for, with the names of the nodes it holds: "a.b" for node a
		/// holding node b.
		/// </summary>
		private static TName KeyOf(TNode node)
		{
			if (node == null)
				return TName.Empty;
			var child = node.IsNameChain ? node.ChildNode : null;
			return child == null ? node.Name : new TName(node.NodeName + "." + KeyOf(child).Name, node.Name.Type);
		}

		/// <summary>
		/// The type of a property or field along a dotted path, or null.
		/// </summary>
		internal static Type MemberType(Type type, string path)
		{
			foreach (var part in (path ?? string.Empty).Split('.'))
			{
				var member = type?.GetMember(part, BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m is PropertyInfo || m is FieldInfo);
				type = (member as PropertyInfo)?.PropertyType ?? (member as FieldInfo)?.FieldType;
			}
			return type;
		}

		internal static object ReadMember(object target, string path)
		{
			foreach (var part in (path ?? string.Empty).Split('.'))
			{
				if (target == null)
					return null;
				var property = target.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance);
				var field = property == null ? target.GetType().GetField(part, BindingFlags.Public | BindingFlags.Instance) : null;
				if (property == null && field == null || property != null && !property.CanRead)
					return null;
				target = property != null ? property.GetValue(target) : field.GetValue(target);
			}
			return target;
		}

		/// <summary>
		/// Writes a property or field along a dotted path; a member that isn't there is left alone.
		/// </summary>
		internal static bool WriteMember(object target, string path, object value)
		{
			var parts = (path ?? string.Empty).Split('.');
			for (int i = 0; i < parts.Length - 1 && target != null; i++)
				target = ReadMember(target, parts[i]);
			if (target == null)
				return false;
			var last = parts[parts.Length - 1];
			var property = target.GetType().GetProperty(last, BindingFlags.Public | BindingFlags.Instance);
			if (property != null && property.CanWrite)
			{
				property.SetValue(target, value);
				return true;
			}
			var field = target.GetType().GetField(last, BindingFlags.Public | BindingFlags.Instance);
			if (field == null)
				return false;
			field.SetValue(target, value);
			return true;
		}
	}
}
