/*
 * Tags game objects by component type while a TagComponent subclass is attached, and provides
 * hierarchy searches that test for that tag. OnCreate adds "byType" plus the subclass's full type
 * name to the object's tags, and OnDestroy removes it. The extension methods rebuild the same
 * string from typeof(T), so the two forms must stay identical. Searches go through LookDown, which
 * visits the source and then its descendants in depth-first order, or through LookUp, which visits
 * each ancestor from the parent up to the root; results are produced lazily as they are
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    public abstract class TagComponent : Component
    {
        private bool ignore;
        public bool Ignore { get => ignore; protected set => ignore = value; }

        /// <summary>
        /// The tag that marks the object as holding a tag component of this type.
        /// </summary>
        private string TypeTag => "byType" + GetType().FullName;

        protected override void OnCreate()
        {
            base.OnCreate();
            GameObject.Tags.Add(TypeTag);
        }

        protected override void OnDestroy()
        {
            GameObject?.Tags.Remove(TypeTag);
            base.OnDestroy();
        }
    }

    public static class GameObjectTagExtension
    {
        // Has children with T
        public static IEnumerable<GameObject> ChildrenWithTag<T>(this GameObject gameObject, bool defaultTagged = false) where T : TagComponent
        {
            // The selector yields a node's direct children, so each descendant is tested as a
            // child of its parent. A child passes if it carries the tag itself or, when
            // defaultTagged is set, if its parent is tagged and the child is active in itself.
            return LookDown(gameObject,
                parent =>
                {
                    // Check if already tagged
                    var tagged = parent.Tags.Contains("byType" + typeof(T).FullName);

                    return from child in parent.Children
                           where child.Tags.Contains("byType" + typeof(T).FullName) || (tagged && child.ActiveSelf && defaultTagged)
                           select child;
                });
        }

        public static IEnumerable<(GameObject obj, T t)> ChildrenWithTag<T>(this GameObject gameObject, T context) where T : TagComponent
        {
            return LookDown<(GameObject, T)>(gameObject,
                parent =>
                {
                    // Each visited node contributes its own T components; the flag passed to
                    // GetComponents is context.Ignore, or false when context is null.
                    return from child in parent.GetComponents<T>(context?.Ignore ?? false)
                           select (child.GameObject, child);
                });
        }

        public static IEnumerable<(C c, T t)> ChildWithTag<C, T>(this GameObject gameObject, T context) where C : class where T : TagComponent
        {
            return from tuple in gameObject.ChildrenWithTag<T>(context)
                   from component in tuple.Item1.GetComponents<C>(context?.Ignore ?? false)
                   select (component, tuple.Item2);
        }

        // Has parents with T
        public static IEnumerable<GameObject> ParentWithTag<T>(this GameObject gameObject, bool defaultTagged = false) where T : TagComponent
        {
            // Only ancestors are tested, never gameObject itself. An ancestor passes if it is
            // tagged or, when defaultTagged is set, if GetComponent<T>(true) finds a T on it and
            // it is active in itself.
            return LookUp(gameObject,
                child => from parent in new[] { child }
                         where
                            (parent.Tags.Contains("byType" + typeof(T).FullName) || (parent.GetComponent<T>(true) != null && parent.ActiveSelf && defaultTagged)) 

                         select parent);
        }

        // Generic lookup
        public static IEnumerable<T> LookUp<T>(this GameObject source, Func<GameObject, IEnumerable<T>> lookUp)
        {
            return LookUp(source, lookUp, (a) => Enumerable.Empty<T>());
        }

        // Generic lookup
        public static IEnumerable<T> LookDown<T>(this GameObject source, Func<GameObject, IEnumerable<T>> lookDown)
        { 
            return LookDown(source, lookDown, (a) => Enumerable.Empty<T>());
        }

        // Generic lookup
        public static IEnumerable<T> LookUp<T>(this GameObject source, Func<GameObject, IEnumerable<T>> lookUp, Func<GameObject, IEnumerable<T>> lookAlso)
        {
            // The walk starts at the parent and ends after the node whose Parent is null.
            for (var parent = source.Parent; parent is object;)
            {
                var parentIter = parent;
                foreach (var l in lookUp(parentIter)) yield return l;
                foreach (var l in lookAlso(parentIter)) yield return l;

                parent = parent.Parent;
            }
        }

        // Generic lookup
        public static IEnumerable<T> LookDown<T>(this GameObject source, Func<GameObject, IEnumerable<T>> lookDown, Func<GameObject, IEnumerable<T>> lookAlso)
        {
            // The source runs lookAlso before lookDown, while the descendants below run lookDown
            // first.
            foreach (var l in lookAlso(source)) yield return l;
            foreach (var l in lookDown(source)) yield return l;

            // Start
            var itr = source.DepthFirstIterator();

            // Skip (not a perfect wrapper)
            itr.MoveNext();

            // Iterate
            while (itr.MoveNext())
            {
                foreach (var l in lookDown(itr.Current)) yield return l;
                foreach (var l in lookAlso(itr.Current)) yield return l;
            }
        }
    }
}
