/*
 * Lists the full paths of scriptable components whose main plugin type matches, searching game
 * objects in breadth-first order from the world root. An object counts only if it carries an
 * assembly component naming the same assembly as some sequence's scene, and only if it passes the
 * editor-only filter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
	#region Enumerators
	partial class SequenceSystem
	{
		IEnumerable<string> TypeNamesByPlugin(string type, bool includeEditorOnlyGameObjects)
		{
			// Objects are walked again for each sequence, so a path can be yielded once per
			// sequence that matches.
			foreach (Sequences.Sequence sequence in GetSequenceMap().Keys)
			{
				if (sequence.Scene == null)
					continue;

				// Extensions are dropped on both sides, so "Foo.dll" and "Foo" both compare as
				// "Foo".
				string dllName = Path.GetFileNameWithoutExtension(sequence.Scene.AssemblyName);
				
				foreach (var item in GameObjects(includeEditorOnlyGameObjects))
				{
					if (!item.HasGameObjectComponent(comp => comp is AssemblyComponent && Path.GetFileNameWithoutExtension((comp as AssemblyComponent).AssemblyName) == dllName))
						continue;

					foreach (var scriptable in item.GetGameObjectComponents().Where(script => (script as Scriptable) != null && (script as Scriptable).MainPluginTypeName == type))
						yield return scriptable.FullPath;
				}
			}
		}

		IEnumerable<GameObject> GameObjects(bool includeEditorOnly)
		{
			GameObject world = GameObject.Find("/");

			if (world == null)
				yield break;

			Predicate<GameObject> hasEditorComponent = (obj) => {
				return obj.GetComponent<Component>(true).GetType().CustomAttributes.Any(tav => tav.AttributeType == typeof(EditorOnlyAttribute));
			};

			Func<GameObject, bool> hasGameObjectComponent = (obj) => obj.GetGameObjectComponents().Any(comp => comp is IGameObjectComponent
						&& (comp as IGameObjectComponent).GameObject == obj);

			// Keeps editor-only nodes when includeEditorOnly is true, and only other nodes when it
			// is false.
			bool editorFilter(GameObject node) { var hasEditor = hasEditorComponent(node); return ((includeEditorOnly && hasEditor) || (!includeEditorOnly && !hasEditor)); }
			bool componentFilter(GameObject node) { return hasGameObjectComponent(node); }

			Queue<GameObject> queue = new Queue<GameObject>();
			queue.Enqueue(world);

			while (queue.Count > 0)
			{
				GameObject current = queue.Dequeue();

				// Children are queued even when their parent fails the filters, so a skipped node
				// does not hide its descendants.
				if (editorFilter (current) && componentFilter (current))
					yield return current;

				foreach (var child in current.Children)
					queue.Enqueue(child);
			}
		}
	}
	#endregion
}
