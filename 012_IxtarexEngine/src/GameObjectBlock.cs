/*
 * A sequence value block whose output is a GameObject picked through its Path property. It
 * resolves the path at Init(context) and again each time Path is set to a different field, holding
 * the output connection's Changed flag false during the update. A string is looked up with
 * GameObject.Find; a Component resolves to itself when it is a GameObject, else to its owner. The
 * output is cleared when the resolved object raises DestroyWithGameObject.
 */
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	[SequenceBlock("Game Object", SequenceCategory.Value)]
	public class GameObjectBlock : ValueBlock
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameObjectBlock()
		{
			// Starts with an InstanceField from the property factory; the as-cast gives null if
			// the factory returns another type.
			path = InstanceProperty.CreateInstance(typeof(InstanceField), null) as InstanceField;
			RegisterInterface(typeof(Ixtarex.Sequences.Blocks.IObtainer));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Init()
		{
			if (obj != null)
			{
				obj.DestroyWithGameObject -= OnDestroyWithGameObject;
				obj = null;
			}

			base.Init();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Init(IScriptContext context)
		{
			base.Init(context);

			if (path != null)
				path.Init(context);

			SetGameObjectFromPathProperty(context);

			if (obj != null)
				obj.DestroyWithGameObject -= OnDestroyWithGameObject;

			obj = Out as GameObject;

			if (obj != null)
				obj.DestroyWithGameObject += OnDestroyWithGameObject;

			getConnection = GetOutput(0);
			PathChanged += GameObjectBlock_PathChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetGameObjectFromPathProperty(IScriptContext context)
		{
			// A null path leaves Out as it was here, whereas OnPathChanged clears it.
			if (path == null)
				return;
			
			object val = path.Get(context);

			if (val is string)
			{
				Log.Warning("Scripting",
					"Deprecated format for Path property of Game Object block, use the Game Object picker instead");

				Out = GameObject.Find((string)val);
			}
			else if (val is GameObject)
			{
				Out = (GameObject)val;
			}
			else if(val is Component)
			{
				Component component = (Component)val;

				// A Component with no GameObject leaves Out unchanged.
				if (component is GameObject)
					Out = component;
				else if (component.GameObject != null)
					Out = component.GameObject;
			}
			else
			{
				Out = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void GameObjectBlock_PathChanged(object sender, EventArgs e)
		{
			// Changed is false while Out is replaced and set true afterwards, so the change is
			// flagged with the new value in place.
			getConnection.Changed = false;
			OnPathChanged();
			getConnection.Changed = true;
		}

		void OnDestroyWithGameObject(object sender, EventArgs e)
		{
			Out = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnPathChanged()
		{
			if (obj != null)
			{
				obj.DestroyWithGameObject -= OnDestroyWithGameObject;
				obj = null;
			}

			IScriptContext context = Definition.ScriptInstance;
			// With no path the value is null and the last branch clears Out.
			object val = path?.Get(context);

			if (val is string)
			{
				Log.Warning("Scripting",
					"Deprecated format for Path property of Game Object block, use the Game Object picker instead");


				Out = GameObject.Find((string)val);
			}
			else if (val is GameObject)
			{
				Out = (GameObject)val;
			}
			else if (val is Component)
			{
				Component component = (Component)val;

				if(component is GameObject)
				    Out = component;
			    else if (component.GameObject != null)
				    Out = component.GameObject;
			}
			else
			{
				Out = null;
			}

			// Only a GameObject result is watched; this handler is removed at the next path change
			// or Init().
			obj = Out as GameObject;
			
			if (obj != null)
				obj.DestroyWithGameObject += OnDestroyWithGameObject;
		}

		public override bool CanWrite => true;
		public override Type DataType => typeof(GameObject);

		/// <summary>
		/// The GameObject path in the game's hierarchy.
		/// </summary>
		[BlockProperty(Exposable = true)]
		public InstanceField Path
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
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

				// A rename inside a Scriptable re-points Path at that scriptable's own GameObject.
				var scriptable = Definition?.ScriptInstance as Scriptable;

				if (scriptable != null)
				{
					Path = new InstanceField(scriptable.MainPluginTypeName, scriptable.ID, new List<string>() { "GameObject" });
				}
			}
		}

		event EventHandler PathChanged;

		InstanceField path;
		Connection getConnection;
		GameObject obj;
	}
}
