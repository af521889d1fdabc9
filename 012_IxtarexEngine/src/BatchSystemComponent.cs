/*
 * Batches scene objects onto this component's GameObject by label, driven by events from the
 * Batchables component group. OnActivate registers the group as the batchables manager and hooks
 * its four add and remove events. OnDeactivate unhooks the same four. Added components go to Add
 * under the label "tmp". Removed components go to Remove, but only while they are being destroyed.
 * Add and Remove scan the TagBatchableComponent entries in Tags to decide which objects to batch
 * or unbatch. Labels is a sorted list of unique names that AddLabel builds.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Batching/Batch System")]
    [ComponentSystem(ComponentSystemCreationMode.Required)]
    [KeepInHeadlessMode(false)]
    [HelpURL("https://docs.example/display/PHANTOM/Run+Time+Batching")]
    public class BatchSystemComponent : Component, IFastAccess
    {
        /// <summary>
        /// The group whose events drive batching; OnActivate dereferences it, so it has to be set
        /// before activation.
        /// </summary>
        private ComponentGroup Batchables { set; get; }

        /// <summary>
        /// Kept sorted and without duplicates by AddLabel; TagBatchableComponent reads it to offer
        /// label choices.
        /// </summary>
        public List<string> Labels { set; get; } = new List<string>();

        [FastMethod]
        public override void OnActivate()
        {
            // The group is registered as manager before its handlers are attached.
            Events.Batchables.Manager = Batchables;

            Batchables.ComponentAdded += OnTagAdded;
            Batchables.ComponentsAdded += OnTagsAdded;
            Batchables.ComponentRemoved += OnTagRemoved;
            Batchables.ComponentsRemoved += OnComponentsRemoved;
        }


        [FastMethod]
        public override void OnDeactivate()
        {
            // Detaches exactly the handlers OnActivate attached, so a deactivated system stops
            // reacting to group changes.
            Batchables.ComponentAdded -= OnTagAdded;
            Batchables.ComponentsAdded -= OnTagsAdded;
            Batchables.ComponentRemoved -= OnTagRemoved;
            Batchables.ComponentsRemoved -= OnComponentsRemoved;
        }

        [FastMethod]
        private void OnTagAdded(Component component, ComponentGroup group)
        {
            // Single additions always use the label "tmp", so only tags labelled "tmp" or "*"
            // batch them.
            this.Add("tmp", component);
        }

        [FastMethod]
        private void OnTagsAdded(IEnumerable<Component> components, ComponentGroup group)
        {
            foreach (Component c in components)
                this.Add("tmp", c);
        }

        [FastMethod]
        private void OnTagRemoved(Component component, ComponentGroup group)
        {
            // A component that leaves the group without being destroyed stays batched.
            if (component != null && component.IsDestroying)
                this.Remove("tmp", component);
        }

        [FastMethod]
        private void OnComponentsRemoved(IEnumerable<Component> components, ComponentGroup group)
        {
            foreach (Component c in components)
                if (c != null && c.IsDestroying)
                    this.Remove("tmp", c);
        }

        [FastMethod]
        public void AddLabel(string label)
        {
            // Duplicate labels are ignored; sorting after each add keeps the order, e.g. adding
            // "b" then "a" gives ["a", "b"].
            if (this.Labels.Contains(label))
                return;

            this.Labels.Add(label);
            this.Labels.Sort();
        }

        [FastMethod]
        public void Add(string label, GameObject go)
        {
            // Walks Tags from last to first without stopping, so go is batched once for every
            // matching visible tag.
            for (var i = Tags.Count - 1; i >= 0; --i)
            {
                if (!(this.Tags[i] is TagBatchableComponent tbc))
                    continue;

                if (MathEx.IsVisible(this.GameObject, go) && (tbc.Label == label || tbc.Label == "*"))
                {
                    go.Batch(this.GameObject);
                }
            }
        }

        [FastMethod]
        public void Remove(string label, GameObject go)
        {
            //foreach all tag batchables and find the one that match
            for (var i = Tags.Count - 1; i >= 0; --i)
            {
                if (!(this.Tags[i] is TagBatchableComponent tbc))
                    continue;

                // Unlike Add, the wildcard "*" does not match here, and the loop stops after the
                // first matching tag.
                if (MathEx.IsVisible(this.GameObject, go) && tbc.Label == label)
                {
                    go.Unbatch();
                    break;
                }
            }
        }

        [FastMethod]
        public void Add(string label, Component component)
        {
            for (var i = Tags.Count - 1; i >= 0; --i)
            {
                if (!(this.Tags[i] is TagBatchableComponent tbc))
                    continue;

                if (MathEx.IsVisible(this.GameObject, component.GameObject) && (tbc.Label == label || tbc.Label == "*"))
                {
                    // Passes the tag's MethodFilters on, cast to MethodFilterFlags.
                    component.GameObject.Batch(this.GameObject, (MethodFilterFlags)tbc.MethodFilters);
                }
            }
        }

        [FastMethod]
        public void Remove(string label, Component component)
        {
            //foreach all tag batchables and find the one that match
            for (var i = Tags.Count - 1; i >= 0; --i)
            {
                if (!(this.Tags[i] is TagBatchableComponent tbc))
                    continue;

                if (MathEx.IsVisible(this.GameObject, component.GameObject) && tbc.Label == label)
                {
                    // Unbatches the component itself rather than its GameObject.
                    component.Unbatch();
                    break;
                }
            }
        }
    }
}
