/*
 * A sequence value block whose output is a Component picked through its Path property and an
 * optional component type. Init(context) resolves the path once. OnPathChanged resolves it again
 * whenever Path or ComponentType is set to a new value, and the output connection's Changed flag
 * stays false until the new Out is in place. The resolved component's Destroying event is watched
 * through obj, so the output drops to null when that component goes away.
 */
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	[SequenceBlock("Component", SequenceCategory.Value)]
	public class ComponentBlock : ValueBlock
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ComponentBlock()
		{
			// path begins as an InstanceField made by the property factory; the as-cast leaves it
			// null if the factory returns another type, which the later null checks allow for.
			path = InstanceProperty.CreateInstance(typeof(InstanceField), null) as InstanceField;
			RegisterInterface(typeof(Ixtarex.Sequences.Blocks.IObtainer));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Init()
		{
			// A reset drops the Destroying subscription first, so a component from an earlier run
			// can no longer clear the output.
			if (obj != null)
			{
				obj.Destroying -= OnDestroyWithGameObject;
				obj = null;
			}

			base.Init();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Init(IScriptContext context)
		{
			base.Init(context);

			// The path is bound to the context before SetComponentFromPathProperty reads it.
			if (path != null)
				path.Init(context);

			SetComponentFromPathProperty(context);

			// Unsubscribing before taking the new Out leaves one handler on a component even when
			// Init(context) runs again with the same result.
			if (obj != null)
				obj.Destroying -= OnDestroyWithGameObject;

			obj = Out as Component;

			if (obj != null)
				obj.Destroying += OnDestroyWithGameObject;

			// Output 0 is kept so that path changes can toggle its Changed flag.
			getConnection = GetOutput(0);
			PathChanged += ComponentBlock_PathChanged;
		}

		/// <summary>
		/// Cases: no path gives null. A string is looked up as a GameObject path, and that object's
		/// component of componentType becomes Out, or null when the object or the type is missing.
		/// A GameObject gives its component of that type, but with no type set Out is left as it
		/// was. A Component is taken when no type is set or it is an instance of the type,
		/// otherwise Out is unchanged. Any other value, null included, clears Out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetComponentFromPathProperty(IScriptContext context)
		{
			if (path == null)
			{
				Out = null;
				return;
			}

			object val = path.Get(context);

			if (val is string)
			{
				Log.Warning("Scripting",
					"Deprecated format for Path property of Component block, use the Game Object picker instead");

				var go = GameObject.Find((string)val);

				if (go == null)
				{
					Out = null;
					return;
				}

				if (componentType == null)
				{
					Log.Error("Scripting", "The Component Type property must be specified");
					Out = null;
					return;
				}

				// The third TypePair argument is true only when the path's root is a
				// PluginInstance.
				var comp = go.GetComponent(new TypePair(componentType, componentType.Name, path.GetRoot(context) is PluginInstance));
				Out = comp;
			}
			else if (val is GameObject)
			{
				if (componentType == null)
					return;

				var comp = ((GameObject)val).GetComponent(new TypePair(componentType, componentType.Name, path.GetRoot(context) is PluginInstance));
				Out = comp;
			}
			else if (val is Component)
			{
				Component component = (Component)val;

				if (componentType == null || componentType.IsInstanceOfType(component))
					Out = component;
			}
			else
			{
				Out = null;
			}
		}

		/// <summary>
		/// Changed is held false while OnPathChanged replaces Out and is set true afterwards, so
		/// the connection is marked changed only with the new value in place.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ComponentBlock_PathChanged(object sender, EventArgs e)
		{
			getConnection.Changed = false;
			OnPathChanged();
			getConnection.Changed = true;
		}

		/// <summary>
		/// Only Out is cleared; obj keeps the reference until the next reset or path change removes
		/// the handler.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnDestroyWithGameObject(Component component)
		{
			Out = null;
		}

		/// <summary>
		/// Resolves the path as SetComponentFromPathProperty does, but against the definition's
		/// script instance, and moves the Destroying subscription from the old component to the new
		/// Out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPathChanged()
		{
			if (obj != null)
			{
				obj.Destroying -= OnDestroyWithGameObject;
				obj = null;
			}

			IScriptContext context = Definition.ScriptInstance;
			// A null path yields a null value, which falls to the last branch and clears Out.
			object val = path?.Get(context);

			if (val is string)
			{
				Log.Warning("Scripting",
					"Deprecated format for Path property of Component block, use the Game Object picker instead");

				var go = GameObject.Find((string)val);

				if (go == null)
				{
					Out = null;
					return;
				}

				if (componentType == null)
				{
					Log.Error("Scripting", "The Component Type property must be specified");
					Out = null;
					return;
				}

				var comp = go.GetComponent(new TypePair(componentType, componentType.Name, path.GetRoot(context) is PluginInstance));
				Out = comp;
			}
			else if (val is GameObject)
			{
				if (componentType == null)
					return;

				var comp = ((GameObject)val).GetComponent(new TypePair(componentType, componentType.Name, path.GetRoot(context) is PluginInstance));
				Out = comp;
			}
			else if (val is Component)
			{
				Component component = (Component)val;

				if (componentType == null || componentType.IsInstanceOfType(component))
					Out = component;
			}
			else
			{
				Out = null;
			}

			obj = Out as Component;

			if (obj != null)
				obj.Destroying += OnDestroyWithGameObject;
		}

		public override bool CanWrite => true;
		/// <summary>
		/// Null until ComponentType names a type that Type.GetType can load.
		/// </summary>
		public override Type DataType => componentType;

		/// <summary>
		/// The GameObject path in the game's hierarchy.
		/// </summary>
		[BlockProperty(Exposable = true)]
		public InstanceField Path
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Setting an equal field does nothing; otherwise PathChanged re-resolves Out,
				// provided Init(context) has subscribed to it.
				if (path != null && path.Equals(value))
					return;

				path = value;
				PathChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		[BlockProperty]
		public override string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				base.Name = value;

				// Renaming the block inside a Scriptable's sequence points Path at that
				// scriptable's GameObject by its main plugin type name and ID.
				var scriptable = Definition?.ScriptInstance as Scriptable;

				if (scriptable != null)
				{
					Path = new InstanceField(scriptable.MainPluginTypeName, scriptable.ID, new List<string>() { "GameObject" });
				}
			}
		}

		/// <summary>
		/// Allows specifying the component type when ambiguous.
		/// </summary>
		[Choice("ComponentTypes_Values")]
		[BlockProperty]
		public string ComponentType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (componentTypeName == value)
					return;

				componentTypeName = value;
				// With throwOnError false an unknown name leaves componentType null; the name is
				// still stored and PathChanged still fires.
				componentType = Type.GetType(value, false);

				PathChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Choices for ComponentType: each key is "TypeName: component name" and each value is the
		/// assembly-qualified type name the setter hands to Type.GetType. Script components and
		/// plain Component instances are left out. Inside a Scriptable the scriptable's parent
		/// GameObject is listed; otherwise the object the path points to. ToDictionary throws if
		/// two listed components share both type and name.
		/// </summary>
		private Dictionary<string, object> ComponentTypes_Values
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (Definition?.ScriptInstance is Scriptable)
				{
					var scriptable = Definition.ScriptInstance as Scriptable;

					// search for scriptable by full path
					var go = GameObject.Find(scriptable.Parent.FullPath);

					// Returns null when no GameObject is found at the parent's full path.
					return go?.Components.Where(comp => !(comp is Script) && comp.GetType() != typeof(Component)).ToDictionary(comp => comp.GetType().Name + ": " + comp.Name, comp => comp.GetType().AssemblyQualifiedName as object);
				}

				if (path == null)
					return new Dictionary<string, object>();

				IScriptContext context = Definition.ScriptInstance;
				object val = path.Get(context);

				if (val is string)
				{
					var go = GameObject.Find((string)val);

					return go?.Components.Where(comp => !(comp is Script) && comp.GetType() != typeof(Component)).ToDictionary(comp => comp.GetType().Name + ": " + comp.Name, comp => comp.GetType().AssemblyQualifiedName as object);
				}
				else if (val is GameObject)
				{
					var go = (GameObject)val;

					return go?.Components.Where(comp => !(comp is Script) && comp.GetType() != typeof(Component)).ToDictionary(comp => comp.GetType().Name + ": " + comp.Name, comp => comp.GetType().AssemblyQualifiedName as object);
				}
				else if (val is Component)
				{
					Component component = (Component)val;

					return component.GameObject?.Components.Where(comp => !(comp is Script) && comp.GetType() != typeof(Component)).ToDictionary(comp => comp.GetType().Name + ": " + comp.Name, comp => comp.GetType().AssemblyQualifiedName as object);
				}

				return new Dictionary<string, object>();
			}
		}

		event EventHandler PathChanged;

		InstanceField path;
		string componentTypeName;
		Type componentType;
		Connection getConnection;
		Component obj;
	}
}
