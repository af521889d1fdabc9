/*
 * A board component that describes an item held for a tile: what it contains (a template name, a
 * tag or a tile generator), which item it shows, which attachment templates go with it, and which
 * ContainerType it is. Through ICollectable and IReleaseable it takes part in collecting and
 * releasing. Several switches and the shown object can be set from outside but are read only
 * inside the class. DetachItemToShow hands the shown object over to the caller and clears the
 * container's own reference to it.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Game.DataTables;
using Game.Scripts.TapLogic;
using Game.Scripts.Collectors;
using Ixtarex.Sequences;

namespace Game.Scripts
{
    [Component("Scripts/Container")]
    public class Container : Component, ICollectable, IReleaseable
    {
        /// <summary>
        /// The kinds of container; Type stores the chosen kind, and its getter is private, so only
        /// the container reads it.
        /// </summary>
        public enum ContainerType
        {
            Fixed,
            Generator,
            SharedGenerator,
            LevelBasedSpawner,
            ObjectiveBased,
            RealObjectHolder
        }

        [FileName("All", "*.tx")]
        public string ItemToShowTemplateName { get; set; }

        private List<string> attachmentTemplates;

        /// <summary>
        /// Get and set pass straight through to attachmentTemplates, so a caller that sets a list
        /// shares that same list object with the container, not a copy.
        /// </summary>
        public List<string> AttachmentTemplates
        {
            get { return this.attachmentTemplates; }
            set { this.attachmentTemplates = value; }
        }

        public Ixtarex.Engine.GameObject RealContainerObject { get; set; }
        public bool ShowTileInContainer { get; set; }

        /// <summary>
        /// Shown only when IsContainedTemplateNameVisible, a private read-only property of this
        /// class, is true.
        /// </summary>
        [FileName("All", "*.tx")]
        [VisibleIf("IsContainedTemplateNameVisible")]
        public string ContainedTemplateName { get; set; }
        
        public string ContainedTag { get; set; }

        /// <summary>
        /// Its visibility follows IsContainedTileGeneratorNameVisible, and its choices come from
        /// ContainedTileGeneratorName_Values, both named by string.
        /// </summary>
        [VisibleIf("IsContainedTileGeneratorNameVisible")]
        [Choice("ContainedTileGeneratorName_Values")]
        public string ContainedTileGeneratorName { get; set; }
        public bool PauseItemToShowAnimation { get; set; }
        /// <summary>
        /// Choice source for ContainedTileGeneratorName; read-only, so the property cannot be
        /// pointed at another dictionary.
        /// </summary>
        public Dictionary<string, string> ContainedTileGeneratorName_Values { get; }

        public Ixtarex.Engine.GameObject ContainedItemParent { get; set; }

        public string Tag { get; }
        public int CollectValue { get; private set; }

        /// <summary>
        /// The tag a level goal counts this collectable under, and how many of it the goal needs.
        /// </summary>
        public string CounterTag { get; set; }
        public int NumForWin { get; set; }

        public bool HasItemToShowContainerTemplate { get; private set; }

        /// <summary>
        /// Write-only from outside: other code can set the shown object, but can take it back out
        /// only through DetachItemToShow.
        /// </summary>
        public Ixtarex.Engine.GameObject ItemToShow { private get; set; }

        /// <summary>
        /// These three switches are write-only from outside; only the container reads them.
        /// </summary>
        public bool ForceReleaseContentEnabled { private get; set; }
        public bool ShowContainedItemOnlyInEditor { private get; set; }
        public bool CanBeInContainer { private get; set; }

        /// <summary>
        /// Protected, so subclasses share these level and tile references.
        /// </summary>
        protected Level level;
        protected Tile tile;

        /// <summary>
        /// A locked container holds its content; a subclass unlocks it.
        /// </summary>
        protected bool isLocked = true;

        private string itemToShowTemplateName;

        private bool inStart;

        private bool IsContainedTemplateNameVisible { get; }

        private bool IsContainedTileGeneratorNameVisible { get; }

        private ItemData containedItemData;
        protected ItemDataTable ItemDataTable { get; }

        public ContainerType Type { private get; set; }

        public override void OnStart()
        {
        }

        public override void OnActivate()
        {
        }

        public void RefreshItem(bool inStart = false)
        {
        }
        private void RefreshRealObject(bool inStart)
        {
        }

        private void RefreshMeshBasedItem(bool inStart = false)
        {
        }

        private void SetupContainedItemData()
        {
        }

        public void AssignRealObject(Ixtarex.Engine.GameObject realobject)
        {
        }

        public void ReplaceContainedTile(string newTileTag)
        {
        }

        private void RefreshAttachement(Ixtarex.Engine.Vector3? localScale = null)
        {
        }

        private void Pause(EmbeddedAnimatorComponent animator)
        {
        }

        public void SetItemFadeToColorEnabled(bool enable)
        {
        }

        public void SetItemFadeColor(Ixtarex.Engine.Color fadeTo)
        {
        }
        private void BeingCollected(Tile tile)
        {
        }
        public override void OnStop()
        {
        }

        private void ClusterCollected(Cluster cluster)
        {
        }

        public void AddContainedItem(ItemData containedItemData)
        {
        }

        public void AddAttachmentItem(ItemData containedItemData)
        {
        }

        /// <summary>
        /// The caller receives the shown object and ItemToShow becomes null, so the container no
        /// longer refers to it; a second call yields null.
        /// </summary>
        public void DetachItemToShow(out Ixtarex.Engine.GameObject itemToShow)
        {
            itemToShow = this.ItemToShow;
            this.ItemToShow = null;
        }
    }
}
