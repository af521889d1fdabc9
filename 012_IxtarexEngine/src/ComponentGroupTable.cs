using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Per-type view of the world's groups, kept current through the world's add and remove events.
    /// </summary>
    public class ComponentGroupTable
    {
        private Type type;
        private World world;
        private bool isUngroupableComponent;

        private HashSet<ComponentGroup> groups;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ComponentGroupTable(World world, Type type)
        {
            this.Type = type;
            this.World = world;
            // Created before subscribing, so a handler never finds it null.
            groups = new HashSet<ComponentGroup>();
            World.ComponentGroupAdded += World_ComponentGroupAdded;
            World.ComponentGroupRemoved += World_ComponentGroupRemoved;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void World_ComponentGroupAdded(ComponentGroup group)
        {
            // in this case we do not hold any type, function as a proxy to subscribe and unsubscribe events
            if (isUngroupableComponent)
            {
                World.SubscribeComponentGroupEvents(
                type: Type,
                componentAdded: group.OnComponentAdded,
                componentRemoved: group.OnComponentRemoved);
            }
            // A HashSet, so a group reported twice is kept once, and removing a group that is not
            // held does nothing.
            groups.Add(group);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void World_ComponentGroupRemoved(ComponentGroup group)
        {
            if (isUngroupableComponent)
            {
                World.UnsubscribeComponentGroupEvents(
                type: Type,
                componentAdded: group.OnComponentAdded,
                componentRemoved: group.OnComponentRemoved);
            }
            groups.Remove(group);
        }

        public Type Type { get { return type; } [MethodImpl(MethodImplOptions.NoInlining)] private set { type = value; } }

        public World World { get { return world; } [MethodImpl(MethodImplOptions.NoInlining)] private set { world = value; } }

        /// <summary>
        /// Returns the live set, not a copy.
        /// </summary>
        [PassCheckSumAttribute]
        public IEnumerable<ComponentGroup> Groups { [MethodImpl(MethodImplOptions.NoInlining)] get { return groups; } }
    }
}
