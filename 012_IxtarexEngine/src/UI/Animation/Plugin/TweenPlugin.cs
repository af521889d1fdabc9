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
			// The map is shared by every plugin and made once, so activating a plugin keeps the
			// ones activated before it.
			if (activatedPlugins == null)
				activatedPlugins = new Dictionary<string, TweenPlugin>();
		}

		#endregion

		#region MYREGION
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Activate(TweenPlugin plugin)
		{
			// A tween then hands the key that the plugin handles to it instead of to a member of
			// its target.
			activatedPlugins[plugin.PropertyName] = plugin;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Activate(Type pluginType)
		{
			Activate((TweenPlugin)Activator.CreateInstance(pluginType));
		}

		/// <summary>
		/// The plugin activated for the key, or null.
		/// </summary>
		internal static TweenPlugin GetActivated(string propertyName)
		{
			TweenPlugin plugin = null;
			if (activatedPlugins != null)
				activatedPlugins.TryGetValue(propertyName, out plugin);
			return plugin;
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
