/*
 * Declares attributes that set how component systems are created and which systems they require,
 * along with the base classes for systems. A system gets groups from its world, one per component
 * type it follows, subscribes to their add and remove events, and forwards those to overridable
 * hooks. The generic form creates its group for T in OnCreate and casts members to T before
 * calling the typed hooks. Destroying a system asks the world to remove each of its groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Ixtarex.Util;

using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ComponentSystemAttribute : Attribute
    {
        private ComponentSystemCreationMode createMode;

        /// <summary>
        /// Required is the creation mode when none is given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ComponentSystemAttribute(ComponentSystemCreationMode createMode= ComponentSystemCreationMode.Required)
        {
            this.createMode = createMode;
        }

        public ComponentSystemCreationMode CreateMode { get { return createMode; } [MethodImpl(MethodImplOptions.NoInlining)] set { createMode = value; } }

        /// <summary>
        /// A global system stands once in the world, under the level components, for every
        /// component type of its scope.
        /// </summary>
        public bool Global { get; set; }

        /// <summary>
        /// The component types a global system serves: its scope type and the types derived from it.
        /// </summary>
        public Type Scope { get; set; } = typeof(Component);

        /// <summary>
        /// The system is made, from the component's template, when a component of its type joins
        /// the world.
        /// </summary>
        public bool Attached { get; set; }

        /// <summary>
        /// The layer (1 to 31) the system's object is put in; 0 for none.
        /// </summary>
        public int Layer { get; set; }

        /// <summary>
        /// The layer is given to every object below the system's object as well.
        /// </summary>
        public bool AllLayers { get; set; }
    }

    /// <summary>
    /// May be repeated on one class, one instance per required system type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequiredSystemAttribute : Attribute
    {
        private Type systemType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RequiredSystemAttribute(Type systemType)
        {
            this.systemType = systemType;
        }

        public Type SystemType { get { return systemType; } [MethodImpl(MethodImplOptions.NoInlining)] set { systemType = value; } }
    }

    public abstract class ComponentSystem : Component, IComponentSystem, IFastAccess
    {
        private List<ComponentGroup> groups;
        /// <summary>
        /// Static, so one map serves every ComponentSystem instance; the generic subclass declares
        /// its own.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddGroup<T>()
        {
            // The selector accepts T and every type assignable to it, and typeof(T) is passed as
            // the key. Each call appends to groups, even for a type already added.
            var group = this.World.GetComponentGroup(type => typeof(T).IsAssignableFrom(type), typeof(T));
            group.ComponentAdded += this.OnComponentAddedInternal;
            group.ComponentRemoved += this.OnComponentRemovedInternal;
            groups.Add(group);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            foreach (ComponentGroup group in groups)
            {
                this.World.RemoveComponentGroup(group);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnComponentAddedInternal(Component component, ComponentGroup group)
        {
            OnComponentAdded(component, group);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnComponentRemovedInternal(Component component, ComponentGroup group)
        {
            OnComponentRemoved(component, group);
        }

        public IEnumerable<Component> Components { [MethodImpl(MethodImplOptions.NoInlining)]
            get
        {
            // Lazy concatenation of the live groups' members; a component in two of the system's
            // groups appears twice.
            return groups.SelectMany(group => group.Components);
        }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnComponentAdded(Component component, ComponentGroup group)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnComponentRemoved(Component component, ComponentGroup group)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ComponentSystem() : base()
        {
            groups = new List<ComponentGroup>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Explicit interface implementation, so only calls through IFastAccess reach it; it
            // passes this class's static map.
            FastAccess.SetFastValue<ComponentSystem>(__FastAccessMap, this, token, level, value);
        }
    }

    public abstract class ComponentSystem<T> : ComponentSystem, IFastAccess where T : class
    {
        /// <summary>
        /// A static field of a generic class is separate for each closed type, so each
        /// ComponentSystem&lt;T&gt; has its own map.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            // Every typed system follows the group of T and its subtypes from creation on.
            AddGroup<T>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnComponentAdded(Component component, ComponentGroup group)
        {
            // Casting through object is needed because T is constrained only to class. Members of
            // the T group pass the cast, but a member of another group a subclass adds that is not
            // a T throws InvalidCastException.
            OnComponentAdded((T)(object)component, group);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnComponentRemoved(Component component, ComponentGroup group)
        {
            // Uses the same cast as OnComponentAdded and carries the same InvalidCastException
            // risk.
            OnComponentRemoved((T)(object)component, group);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnComponentAdded(T component, ComponentGroup group)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnComponentRemoved(T component, ComponentGroup group)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ComponentSystem() : base()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Re-implements IFastAccess, so calls through the interface on a ComponentSystem<T>
            // use this generic class's map rather than the base one.
            FastAccess.SetFastValue<ComponentSystem<T>>(__FastAccessMap, this, token, level, value);
        }
    }
}
