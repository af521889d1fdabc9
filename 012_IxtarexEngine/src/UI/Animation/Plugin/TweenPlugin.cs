using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;

namespace Ixtarex.Engine.UI.Animation.Plugin
{
	/// <summary>
	/// Base for plugins that each handle one named tween key; subclasses set propertyName in their
	/// constructor.
	/// </summary>
	public class TweenPlugin
	{
		protected string propertyName;
		public string PropertyName { [MethodImpl(MethodImplOptions.NoInlining)] get { return propertyName; } }

		static Dictionary<string, TweenPlugin> activatedPlugins;

		#region CONSTRUCTORS
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TweenPlugin()
		{
			// Every plugin construction replaces the shared static map with an empty one, dropping
			// earlier entries.
			activatedPlugins = new Dictionary<string, TweenPlugin>();
		}

		#endregion

		#region MYREGION
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Activate(TweenPlugin plugin)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Activate(Type pluginType)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void SetFromTo(object target, Tween tween, object specifiedFrom, object specifiedTo, out object from, out object to)
		{
			// The base plugin produces no start or end values.
			from = null;
			to = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void SetValue(object target, Tween tween, object from, object to, double ratio, double linearRatio)
		{
		}

		#endregion
	}
}
