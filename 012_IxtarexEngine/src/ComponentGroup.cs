/*
 * Tracks the components of a world whose types a selector accepts. Members are kept in a hash set,
 * or in a LinkedHashSet for ordered groups, and handlers are told as members join and leave. Every
 * change marks the group dirty, and a flush then copies the live set into a fresh list that
 * LocalComponents exposes, so code walking that list is not disturbed by later changes. The nested
 * Key and its comparer identify groups by a structural key plus the active-only flag. Initialize
 * must be called after construction, and after Destroy the group is empty and has no handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;

namespace Ixtarex.Engine
{
    public class ComponentGroup : IEnumerable<Component>
    {
        private Func<Type, bool> typeSelector;
        private bool activeOnly;
        private bool permanent;
        private bool ordered;
        private object keyObject;
        private World world;
        /// <summary>
        /// Exactly one of these two sets is allocated, the one the ordered flag selects, and every
        /// member method branches on that flag to reach it. MakeOrdered is the only switch, and it
        /// goes from unordered to ordered.
        /// </summary>
        private LinkedHashSet<Component> orderedComponents;
        private System.Collections.Generic.HashSet<Component> unorderedComponents;
        /// <summary>
        /// Snapshot of the members taken at the last flush. A flush replaces it with a new list
        /// rather than editing it, so a reference handed out earlier keeps its contents.
        /// </summary>
        private List<Component> localComponents = new List<Component>();
        /// <summary>
        /// Components whose joining DispatchSync has announced; it holds back repeat join notices
        /// until the component leaves.
        /// </summary>
        private System.Collections.Generic.HashSet<Component> joined = new System.Collections.Generic.HashSet<Component>();
        /// <summary>
        /// Set by every add or remove, even one that leaves the set unchanged, and cleared only by
        /// a flush.
        /// </summary>
        private bool dirty;
        private bool started;
        private bool destroyed;
        /// <summary>
        /// Backing delegates for the ComponentAdded and ComponentRemoved events, kept as fields so
        /// that Destroy can drop every handler by nulling them.
        /// </summary>
        private Action<Component, ComponentGroup> componentAdded;
        private Action<Component, ComponentGroup> componentRemoved;

        /// <summary>
        /// Identifies a group by a key object and the active-only flag. Compare keys with
        /// Key.EqualityComparer, which looks only at these two.
        /// </summary>
        public struct Key
        {
            private bool activeOnly;
            private IStructuralEquatable keys;
            private Func<Type, bool> query;
            private ComponentGroupOptions options;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Key(object key, bool activeOnly)
            {
                // Only an IStructuralEquatable key, such as an array or tuple, is kept. Any other
                // object, a Type or a string included, is stored as null, and all null-key values
                // with the same flag compare equal.
                this.keys = key as IStructuralEquatable;
                this.activeOnly = activeOnly;
                this.query = null;
                this.options = activeOnly ? ComponentGroupOptions.ActiveOnly : ComponentGroupOptions.None;
            }

            /// <summary>
            /// The key of a group that the world makes on request: the query picks the component
            /// types of the group; the query itself is not part of the key.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Key(object key, Func<Type, bool> query, ComponentGroupOptions options)
                : this(key, (options & ComponentGroupOptions.ActiveOnly) != 0)
            {
                // These assignments overwrite what the chained constructor set, so the full
                // options survive. The comparer still reads only activeOnly, so keys that differ
                // only in Ordered or Permanent compare equal.
                this.query = query;
                this.options = options;
            }

            public Func<Type, bool> Query { get { return this.query; } }

            public ComponentGroupOptions Options { get { return this.options; } }

            public class EqualityComparer : IEqualityComparer<Key>
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                public EqualityComparer()
                {

                }

                public bool Equals(Key x, Key y)
                {
                    if (x.activeOnly != y.activeOnly)
                    {
                        return false;
                    }
                    if (x.keys == null || y.keys == null)
                    {
                        return x.keys == y.keys;
                    }
                    return x.keys.Equals(y.keys, StructuralComparisons.StructuralEqualityComparer);
                }

                public int GetHashCode(Key obj)
                {
                    // Combines the structural hash with the flag. For example, a null key with
                    // activeOnly true gives 0 * 31 + 1 = 1, and with false gives 0, matching
                    // Equals, which treats such keys as equal.
                    int hash = obj.keys == null ? 0 : obj.keys.GetHashCode(StructuralComparisons.StructuralEqualityComparer);
                    return hash * 31 + obj.activeOnly.GetHashCode();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ComponentGroup(World world, Func<Type, bool> typeSelector, object key, ComponentGroupOptions options)
        {
            // Options are checked before the null checks, so an unknown flag is reported even when
            // world or typeSelector is also null. With None, all three flags stay false.
            if (options != ComponentGroupOptions.None)
            {
                // Any bit outside ActiveOnly, Ordered and Permanent is rejected. ActiveOnly |
                // Ordered passes, but a combination that includes any other flag throws.
                if ((options & ~(ComponentGroupOptions.ActiveOnly | ComponentGroupOptions.Ordered | ComponentGroupOptions.Permanent)) != ComponentGroupOptions.None)
                {
                    throw new ArgumentException("A ComponentGroup type is incorrect", "options");
                }

                permanent = (options & ComponentGroupOptions.Permanent) != 0;
                ordered = (options & ComponentGroupOptions.Ordered) != 0;
                activeOnly = (options & ComponentGroupOptions.ActiveOnly) != 0;
            }
            if (world == null)
            {
                throw new ArgumentNullException("world", "A ComponentGroup must have a not null world");
            }
            if (typeSelector == null)
            {
                throw new ArgumentNullException("typeSelector", "A ComponentGroup must have a type selector");
            }
            this.typeSelector = typeSelector;
            this.keyObject = key;
            this.world = world;

            if (ordered)
            {
                orderedComponents = new LinkedHashSet<Component>();
            }
            else
            {
                unorderedComponents = new System.Collections.Generic.HashSet<Component>();
            }
        }

        /// <summary>
        /// Registers the group with its world. This is kept out of the constructor, so callers must
        /// call it once the group is built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Initialize()
        {
            world.AddComponentGroup(this);
        }

        /// <summary>
        /// Adds the component and raises ComponentAdded directly, without the joined-set check that
        /// DispatchSync applies. Adding a component that is already present still raises the event
        /// and marks the group dirty. ComponentGroupTable passes this method to the world's
        /// subscription for ungroupable component types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnComponentAdded(Component component)
        {
            if (ordered)
            {
                orderedComponents.Add(component);
            }
            else
            {
                unorderedComponents.Add(component);
            }
            dirty = true;
            componentAdded?.Invoke(component, this);
        }

        /// <summary>
        /// Raises ComponentRemoved even when the component was not a member.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnComponentRemoved(Component component)
        {
            if (ordered)
            {
                orderedComponents.Remove(component);
            }
            else
            {
                unorderedComponents.Remove(component);
            }
            dirty = true;
            componentRemoved?.Invoke(component, this);
        }

        /// <summary>
        /// Whether components of the type belong in this group.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Query(Type componentType)
        {
            return typeSelector(componentType);
        }

        /// <summary>
        /// Checks the live set, not the LocalComponents snapshot, so a component added since the
        /// last flush already counts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(Component component)
        {
            return ordered ? orderedComponents.Contains(component) : unorderedComponents.Contains(component);
        }

        /// <summary>
        /// Adds a member. The local collection, which updates walk, takes it at once when asked
        /// to, else at the next flush.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Add(Component component, bool forceAssignLocalCollection)
        {
            if (ordered)
                orderedComponents.Add(component);
            else
                unorderedComponents.Add(component);
            dirty = true;
            // With the flag set the copy happens at once, and because dirty was just set, it
            // always runs.
            if (forceAssignLocalCollection)
                flushToLocalCollection(ifDirty: true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Remove(Component component)
        {
            // Raises no event, and the component leaves LocalComponents only at the next flush.
            if (ordered)
                orderedComponents.Remove(component);
            else
                unorderedComponents.Remove(component);
            dirty = true;
        }

        /// <summary>
        /// Copies the members into the local collection: always, or only when they changed since
        /// the last copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void flushToLocalCollection(bool ifDirty)
        {
            // Example: after Add with forceAssignLocalCollection false, dirty is true, so
            // flushToLocalCollection(true) copies. A second call returns early until another
            // change.
            if (ifDirty && !dirty)
                return;
            // Builds a new list instead of clearing and refilling, so callers still holding the
            // previous LocalComponents list see it unchanged.
            localComponents = new List<Component>(Components);
            dirty = false;
        }

        /// <summary>
        /// The members as of the last flush; a member added or removed meanwhile shows at the next.
        /// </summary>
        public IReadOnlyList<Component> LocalComponents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return localComponents; }
        }

        /// <summary>
        /// Tells the handlers that the component joined or left the group.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DispatchSync(Component component, GroupMembershipChangedEventArgs args)
        {
            if (destroyed)
                return;
            // A member's joining is told once, however many paths report it, until it leaves.
            if (args.Joined)
            {
                if (joined.Add(component))
                    componentAdded?.Invoke(component, this);
            }
            else
            {
                // A leave is always reported, even for a component whose join was never announced
                // or that has already left.
                joined.Remove(component);
                componentRemoved?.Invoke(component, this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Start()
        {
            // Only sets the flag that Started reports; adding, removing and dispatching do not
            // read it.
            started = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Stop()
        {
            started = false;
        }

        /// <summary>
        /// Empties the group and drops its handlers; a destroyed group tells no one of changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Destroy()
        {
            // Set first, so any later DispatchSync returns at once. Add and OnComponentAdded do
            // not check this flag, so they can still put members into a destroyed group.
            destroyed = true;
            if (ordered)
                orderedComponents.Clear();
            else
                unorderedComponents.Clear();
            localComponents = new List<Component>();
            componentAdded = null;
            componentRemoved = null;
        }

        public bool Started { get { return started; } }

        public bool Destroyed { get { return destroyed; } }

        /// <summary>
        /// Returns the live set itself, not a copy. Walk LocalComponents instead when the group may
        /// change during the walk, since a HashSet throws if it is modified while being enumerated.
        /// </summary>
        public IEnumerable<Component> Components
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (ordered)
                {
                    return orderedComponents;
                }
                return unorderedComponents;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<Component> GetEnumerator()
        {
            return Components.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The members that are of the type and enabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<T> GetEnabledComponents<T>() where T : class
        {
            // Lazy: the set is read when the result is enumerated, not when this method is called.
            foreach (Component component in Components)
            {
                if (component.Enabled && component is T)
                    yield return component as T;
            }
        }

        /// <summary>
        /// The first member of the type, or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T GetComponent<T>() where T : class
        {
            // Returns the first match in the set's enumeration order; unlike GetEnabledComponents,
            // disabled members are returned too.
            foreach (Component component in Components)
            {
                if (component is T)
                    return component as T;
            }
            return null;
        }

        /// <summary>
        /// Explicit add and remove accessors over the private delegates. OnComponentAdded,
        /// OnComponentRemoved and DispatchSync invoke those delegates, and Destroy clears them.
        /// </summary>
        public event Action<Component, ComponentGroup> ComponentAdded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { componentAdded += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { componentAdded -= value; }
        }

        public event Action<Component, ComponentGroup> ComponentRemoved
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { componentRemoved += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { componentRemoved -= value; }
        }

        /// <summary>
        /// Switches an unordered group to ordered by copying its members, in the hash set's
        /// enumeration order, into a new LinkedHashSet. No method switches back, and a second call
        /// does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void MakeOrdered()
        {
            if (ordered)
            {
                return;
            }
            orderedComponents = new LinkedHashSet<Component>();
            foreach (Component component in unorderedComponents)
            {
                orderedComponents.Add(component);
            }
            // Dropped so that only the set the flag selects exists.
            unorderedComponents = null;
            Ordered = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void MakePermanent()
        {
            Permanent = true;
        }

        private Func<Type, bool> TypeSelector
        {
            get { return typeSelector; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { typeSelector = value; }
        }

        public bool ActiveOnly
        {
            get { return activeOnly; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { activeOnly = value; }
        }

        public bool Permanent
        {
            get { return permanent; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { permanent = value; }
        }

        public bool Ordered
        {
            get { return ordered; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { ordered = value; }
        }

        public object KeyObject
        {
            get { return keyObject; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { keyObject = value; }
        }

        public World World
        {
            get { return world; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { world = value; }
        }

        /// <summary>
        /// True while either event has at least one handler; false right after Destroy, which nulls
        /// both.
        /// </summary>
        public bool HasHandlers
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return componentAdded != null || componentRemoved != null; }
        }
    }
}
