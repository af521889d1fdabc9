/*
 * Marks a GameObject for batching under its Label. OnStart batches the object, and OnStop
 * unbatches it. While the component is active, it listens for game objects and components being
 * added to or removed from the object's children. Additions rebatch the whole object with the
 * current label, and removals unbatch the removed item. Changing Label on an active tag unbatches
 * the object under the old label and batches it under the new one. The editor's label choices come
 * from the nearest BatchSystemComponent's Labels.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Batching/Tag Batchable")]
    [KeepInHeadlessMode(false)]
    [HelpURL("https://docs.example/display/PHANTOM/Run+Time+Batching")]
    public class TagBatchableComponent : TagComponent, IFastAccess
    {
        public TagBatchableComponent() { }

        public TagBatchableComponent(string label)
        {
            this.Label = label;
        }

        /// <summary>
        /// Null until a label is assigned.
        /// </summary>
        string label = null;

        [Description("Batch the Game Object with all Batcher that match this Label.")]
        [Choice("Labels", Editable = true)]
        [VisibleIf("IsLabelVisible")]
        public string Label
        {
            get { return this.label; }
            set
            {
                // Unbatching before the label changes keeps the object from staying batched under
                // the old label.
                if (this.IsActive)
                {
                    this.GameObject.Unbatch(Filters);
                }

                this.label = value;

                if (this.IsActive)
                {
                    this.GameObject.Batch(this.label, Filters);
                }
            }
        }

        /// <summary>
        /// The label field is shown only when at least one label exists; if Labels is null the
        /// comparison is false.
        /// </summary>
        bool IsLabelVisible => Labels?.Count >= 1;

        [TemplateIgnore]
        Dictionary<string, string> Labels => this.GetComponent<BatchSystemComponent>(true)?.Labels?.Where(l => l != null).Distinct().ToDictionary(l => l);

        [FastMethod]
        public override void OnActivate()
        {
            // Hooks the child events only while active; OnDeactivate removes the same four
            // handlers.
            this.GameObject.AnyChildGameObjectAdded += GameObject_AnyChildGameObjectAdded;
            this.GameObject.AnyChildGameObjectRemoved += GameObject_AnyChildGameObjectRemoved;

            this.GameObject.AnyChildComponentAdded += GameObject_AnyChildComponentAdded;
            this.GameObject.AnyChildComponentRemoved += GameObject_AnyChildComponentRemoved;
        }

        [FastMethod]
        public override void OnDeactivate()
        {
            this.GameObject.AnyChildGameObjectAdded -= GameObject_AnyChildGameObjectAdded;
            this.GameObject.AnyChildGameObjectRemoved -= GameObject_AnyChildGameObjectRemoved;

            this.GameObject.AnyChildComponentAdded -= GameObject_AnyChildComponentAdded;
            this.GameObject.AnyChildComponentRemoved -= GameObject_AnyChildComponentRemoved;
        }

        public override void OnStart()
        {
            // Batches with the label current at start.
            this.GameObject.Batch(label, Filters);
        }

        public override void OnStop()
        {
            this.GameObject.Unbatch();
        }

        [FastMethod]
        private void GameObject_AnyChildGameObjectAdded(object sender, GameObjectListItemArgs e)
        {
            //Update childs
            this.GameObject.Batch(label, Filters);
        }

        [FastMethod]
        private void GameObject_AnyChildGameObjectRemoved(object sender, GameObjectListItemArgs e)
        {
            //Update childs
            this.GameObject.Unbatch(e.Item);
        }

        [FastMethod]
        private void GameObject_AnyChildComponentAdded(object sender, ComponentListItemArgs e)
        {
            //Update childs
            if (e.Item is TagBatchableComponent)
                return;

            this.GameObject.Batch(this.Label, Filters);
        }

        [FastMethod]
        private void GameObject_AnyChildComponentRemoved(object sender, ComponentListItemArgs e)
        {
            //Update childs
            if (e.Item is TagBatchableComponent)
                return;

            // Unbatches the removed component directly.
            e.Item.Unbatch();
        }
    }
}
