/*
 * Keeps the set of a world's groups for one component type. It learns of new and removed groups
 * through the world's events, and Create seeds the groups that already exist. Groups are stored
 * without checking whether they accept the type; Visit does that filtering for each component. For
 * types implementing IUngroupableComponent, the table also subscribes each group's add and remove
 * handlers to the world for that type as groups come and go.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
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
            groups = new HashSet<ComponentGroup>();
            // Decided once from the table's type, whereas Visit tests the component instance for
            // the interface.
            isUngroupableComponent = typeof(IUngroupableComponent).IsAssignableFrom(type);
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

        /// <summary>
        /// The table of a component type, holding the groups found for it so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ComponentGroupTable Create(World world, Type type, IEnumerable<ComponentGroup> componentGroups)
        {
            // Seeded groups go straight into the set, without the ungroupable subscription that
            // World_ComponentGroupAdded performs for groups that arrive later.
            var table = new ComponentGroupTable(world, type);
            foreach (var group in componentGroups)
                table.groups.Add(group);
            return table;
        }

        /// <summary>
        /// Hands the component each group of the table that takes it: an ungroupable component is
        /// asked for each group.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Visit(Component component, Action<Component, ComponentGroup> visitor)
        {
            var ungroupable = component as IUngroupableComponent;
            // Walks a copy of the set, so a visitor that causes groups to be added or removed does
            // not break the enumeration.
            foreach (var group in new List<ComponentGroup>(groups))
            {
                // Skips a group whose selector rejects the component's runtime type, or that an
                // ungroupable component declines through IsGroupMember. For example, an
                // ungroupable component that passes Query but returns false from IsGroupMember is
                // not visited for that group.
                if (!group.Query(component.GetType()) || (ungroupable != null && !ungroupable.IsGroupMember(group)))
                    continue;
                visitor(component, group);
            }
        }

        public Type Type { get { return type; } [MethodImpl(MethodImplOptions.NoInlining)] private set { type = value; } }

        public World World { get { return world; } [MethodImpl(MethodImplOptions.NoInlining)] private set { world = value; } }

        [PassCheckSumAttribute]
        public IEnumerable<ComponentGroup> Groups { [MethodImpl(MethodImplOptions.NoInlining)] get { return groups; } }
    }
}
