/*
 * Converts template data for event binders. When the Bindings node is set on an EventBinder, it
 * stores a new list copied from the BinderList and gives any binding without a target the binder's
 * own game object. Every other node or instance goes to DefaultConverter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using global::Ixtarex.Templates;
using Ixtarex.Util;
using glitch.ps3;

namespace Ixtarex.Engine.Templates
{
	public class EventBinderConverter : DefaultConverter
	{
		public class BinderList : List<global::Ixtarex.Engine.Component.EventBinder.EventBinding>
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public BinderList()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public BinderList(IEnumerable<Component.EventBinder.EventBinding> enumerable)
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetNodeValue(object instance, TName name, object value, TemplateContext context)
		{
			Component.EventBinder eventBinder = instance as Component.EventBinder;
			if (name.String == "Bindings" && eventBinder != null)
			{
				// If value is not a BinderList, the cast gives null and ToList throws, so the
				// Bindings node must hold a BinderList.
				eventBinder.Bindings = new List<Component.EventBinder.EventBinding>((value as BinderList).ToList());
				foreach (Component.EventBinder.EventBinding item in eventBinder.Bindings.Where((Component.EventBinder.EventBinding binding) => binding.Target == null))
				{
					item.Target = eventBinder.gameObject;
				}
			}
			else
			{
				base.SetNodeValue(instance, name, value, context);
			}
		}
	}
}
