using Ixtarex.Engine.UI.Data.List;
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Utils;
using Ixtarex.Engine.UI.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Core;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Logs;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Templates;
using System.Drawing;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Controls
{
    /// <summary>
    /// List control whose items mirror its display children. It tracks selected indexes and raises
    /// created, disposed, select, deselect, tap, hold and touch-end events.
    /// </summary>
    public class ListView : ContainerControl, List.IList, ILayoutContainer, IFastAccess
    {
        public delegate DisplayObject CreateItemDelegate(int itemIndex, params object[] args);

        protected internal List<DisplayObject> items;

        protected int itemCount;

        protected IDataListSource dataSource;

        DisplayObjectsPool<DisplayObject> itemsPool;

        Dictionary<Type, Type> itemTypeByDataType;

        int maxSelectableItems;

        /// <summary>
        /// Holds item indexes in selection order. The list is re-sorted only when a selection cap
        /// is hit.
        /// </summary>
        public List<int> selectedIndexes;

        protected List<int> deselectedIndexes;

        bool deselectOldest;

        bool deselectWhenSelected;

        public CreateItemDelegate CreateItemFunction;

        EventHandler itemCountSet;

        List.ItemCreatedDelegate itemCreated;

        List.ItemDisposedDelegate itemDisposed;

        List.ItemDataDelegate itemData;

        List.ItemHoldDelegate itemHold;

        List.ItemSelectDelegate itemSelect;

        List.ItemDeselectDelegate itemDeselect;

        List.ItemTapDelegate itemTap;

        List.ItemTapDelegate itemTouchEnd;

        Type itemType;

        protected Sprite holder;

        /// <summary>
        /// Marks "no index". It matches no real item position.
        /// </summary>
        public const int INVALID_INDEX = -1;

        [TemplateIgnore(true)]
        public int ItemCount
        {
            get { return itemCount; }
            set
            {
                itemCount = value;

                // With no data source, or an empty one, the list is redrawn from itemCount alone.
                if (dataSource == null || dataSource.Size == 0) 
                    OnItemCountSet();
                else
                    SetItemCountFromDatasource();
            }
        }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public IDataListSource DataSource
        {
            set
            {
                // Only a different reference counts as a change, so reassigning the same source
                // raises no OnDataSourceChange.
                if (dataSource != value)
                {
                    IDataListSource previousDataSource = dataSource;

                    dataSource = value;

                    OnDataSourceChange(value, previousDataSource);
                }
            }
        }

        public int MaxSelectableItems
        {
            set
            {
                maxSelectableItems = value;
            }
        }

        [Browsable(false)]
        [TemplateIgnore(true)]
        public int[] SelectedIndexes
        {
            set
            {
                SetSelectedIndexes(value);
            }
        }

        [Browsable(false)]
        [TemplateIgnore(true)]
        public int SelectedIndex
        {
            set
            {
                AddSelectedIndex(value);
            }
        }

        public bool DeselectWhenSelected
        {
            set
            {
                deselectWhenSelected = value;
            }
        }

        public bool DeselectOldest
        {
            set
            {
                deselectOldest = value;
            }
        }

        /// <summary>
        /// Event when the itemCount is set.
        /// </summary>
        public event EventHandler ItemCountSet
        {
            add
            {
                // Removing before adding keeps a handler registered at most once, however often it
                // is subscribed. Every event below follows the same rule.
                itemCountSet -= value;
                itemCountSet += value;
            }
            remove
            {
                itemCountSet -= value;
            }
        }

        /// <summary>
        /// Event when an item is created in list.
        /// </summary>
        public event List.ItemCreatedDelegate ItemCreated
        {
            add
            {
                itemCreated -= value;
                itemCreated += value;
            }
            remove
            {
                itemCreated -= value;
            }
        }

        /// <summary>
        /// Event when an item is disposed, e.g. removed from list, when list's MaxItemCount is lower than current ItemCount.
        /// </summary>
        public event List.ItemDisposedDelegate ItemDisposed
        {
            add
            {
                itemDisposed -= value;
                itemDisposed += value;
            }
            remove
            {
                itemDisposed -= value;
            }
        }

        /// <summary>
        /// Event fired when data is set to item, for customization and such.
        /// </summary>
        public event List.ItemDataDelegate ItemData
        {
            add
            {
                itemData -= value;
                itemData += value;
            }
            remove
            {
                itemData -= value;
            }
        }

        /// <summary>
        /// Event when item is held, TouchHold.
        /// </summary>
        public event List.ItemHoldDelegate ItemHold
        {
            add
            {
                itemHold -= value;
                itemHold += value;
            }
            remove
            {
                itemHold -= value;
            }
        }

        /// <summary>
        /// Event when item is selected.
        /// </summary>
        public event List.ItemSelectDelegate ItemSelect
        {
            add
            {
                itemSelect -= value;
                itemSelect += value;
            }
            remove
            {
                itemSelect -= value;
            }
        }

        /// <summary>
        /// Event when item is deselected.
        /// </summary>
        public event List.ItemDeselectDelegate ItemDeselect
        {
            add
            {
                itemDeselect -= value;
                itemDeselect += value;
            }
            remove
            {
                itemDeselect -= value;
            }
        }

        /// <summary>
        /// Event When list tapped, containing the item.
        /// </summary>
        public event List.ItemTapDelegate ItemTap
        {
            add
            {
                itemTap -= value;
                itemTap += value;
            }
            remove
            {
                itemTap -= value;
            }
        }

        public event List.ItemTapDelegate ItemTouchEnd
        {
            add
            {
                itemTouchEnd -= value;
                itemTouchEnd += value;
            }
            remove
            {
                itemTouchEnd -= value;
            }
        }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public Type ItemType
        {
            get
            {
                return itemType;
            }
            private set
            {
                itemType = value;
            }
        }

        [Category("Sprites")]
        public DisplayObject DefaultItemSprite
        {
            set
            {
                // The sprite's runtime type becomes the item type. Adding it as a child also turns
                // it into a list item through OnChildAdded once Init has run.
                itemType = value.GetType();
                AddChild(value);
            }
        }

        public ListView()
        {
            Init();
        }

        public ListView(Type itemType)
        {
            ItemType = itemType;
            Init();
        }

        /// <summary>
        /// Must run before any item or selection call. The collections and the ChildAdded hook do
        /// not exist until then.
        /// </summary>
        protected virtual void Init()
        {
            itemsPool = new DisplayObjectsPool<DisplayObject>();
            items = new List<DisplayObject>();
            itemTypeByDataType = new Dictionary<Type, Type>();
            selectedIndexes = new List<int>();
            deselectedIndexes = new List<int>();

            ItemCreated += OnItemCreated;

            // A non-null source is installed, so the dataSource null checks in the touch handlers
            // pass after Init.
            dataSource = new DataListSource<object>(null);

            MouseEnabled = true;
            // Every child added from here on is inserted into items at its child index.
            ChildAdded += OnChildAdded;
        }

        protected virtual void OnDataSourceChange(IDataListSource dataSource, IDataListSource previousDataSource) { }

        /// <summary>
        /// The item count follows the data source's size, and the list is shown again.
        /// </summary>
        protected void SetItemCountFromDatasource()
        {
            itemCount = dataSource.Size;
            OnItemCountSet();
        }

        /// <summary>
        /// A new item is handed its entry of the data source, when the source has one.
        /// </summary>
        protected virtual void OnItemCreated(object sender, ListViewItemEventArgs e)
        {
            if (itemData != null && dataSource != null && e.ItemIndex >= 0 && e.ItemIndex < dataSource.Size)
            {
                e.Data = dataSource[e.ItemIndex];
                itemData(this, e);
            }
        }

        /// <summary>
        /// The item at the index, or null outside the list.
        /// </summary>
        public DisplayObject GetItemAt(int index)
        {
            return index >= 0 && index < items.Count ? items[index] : null;
        }

        void OnChildAdded(DisplayObjectContainer sender, DisplayListEventArgs eventArgs)
        {
            DisplayObject item = (DisplayObject)eventArgs.RelatedObject;
            // The child index doubles as the item index. The two stay aligned only while every
            // child is an item.
            int index = GetChildIndex((DisplayObject)eventArgs.RelatedObject);
            AddItem(item, index);
        }

        protected override void OnManagedSpriteAdded(DisplayObject sprite, string spriteName)
        {
        }

        /// <summary>
        /// The first binding for a data type wins. Later bindings for the same type are ignored.
        /// </summary>
        public void BindItemTypeToDataType<T>(Type dataType) where T : DisplayObject
        {
            if (!itemTypeByDataType.ContainsKey(dataType))
            {
                itemTypeByDataType.Add(dataType, typeof(T));
            }
        }

        protected internal virtual void AddItem(DisplayObject item, int index)
        {
            // Insert throws if index is greater than items.Count.
            items.Insert(index, item);
            // A new item is selected on insertion, so ItemSelect fires before ItemCreated.
            SelectItemAt(index);

            if (itemCreated != null)
            {
                itemCreated(this, new ListViewItemEventArgs(index) { DisplayItem = item });
            }
        }

        protected internal virtual void RemoveItem(DisplayObject item, int itemIndex = INVALID_INDEX)
        {
            // Both positions are read before the item leaves the container, since afterwards
            // neither lookup can find it.
            int itemIndexFound = items.IndexOf(item);
            int itemIndexToSelfFound = GetChildIndex(item);
            RemoveChild(item);

            itemIndex = itemIndex == INVALID_INDEX ? itemIndexFound : itemIndex;

            // items is changed only when the caller's index matches the item's real position.
            // Otherwise the event reports the child index instead. Example: the item sits at
            // items[2] and 5 is passed, so items is left alone.
            if (itemIndex == itemIndexFound)
            {
                items.RemoveAt(itemIndex);
            }
            else
            {
                itemIndex = itemIndexToSelfFound;
            }

            if (itemIndexToSelfFound < 0)
            {
                // Raised when RemoveChild returns a negative index, meaning the item was not a
                // child.
                Log.Error("ListView", "ListView is trying to remove the item at index '{0}' {1}.", itemIndex,
                    itemIndexToSelfFound < 0 ? "which does not belong to it" : "from within itself");
            }

            if (itemDisposed != null)
            {
                itemDisposed(this, new ListViewItemEventArgs(itemIndex) { DisplayItem = item });
            }
        }

        protected void OnItemTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            if (dataSource == null)
            {
                return;
            }

            DisplayObject itemTouched = (DisplayObject)sender;
            int index = GetChildIndex(itemTouched);

            // Stops the touch from also reaching containers further up.
            touchEvent.StopPropaggation();

            if (this.itemTouchEnd != null)
            {
                // Data is read at the child index, so that index must also be valid in the data
                // source.
                this.itemTouchEnd(this, new ListViewItemEventArgs(index) { DisplayItem = itemTouched, Data = dataSource[index] });
            }

            // Selection happens only after the touch-end listeners have run.
            SelectItemAt(index);
        }

        protected void OnItemTap(object sender, TouchEventArgs touchEvent)
        {
            if (dataSource == null)
            {
                return;
            }

            DisplayObject itemTouched = (DisplayObject)sender;
            int index = GetChildIndex(itemTouched);

            touchEvent.StopPropaggation();

            // With no tap listener, ItemTouchEnd listeners receive the tap instead. A tap never
            // changes the selection.
            if (this.itemTap != null)
            {
                this.itemTap(this, new ListViewItemEventArgs(index) { DisplayItem = itemTouched, Data = dataSource[index] });
            }
            else if (this.itemTouchEnd != null)
            {
                this.itemTouchEnd(this, new ListViewItemEventArgs(index) { DisplayItem = itemTouched, Data = dataSource[index] });
            }
        }

        protected void OnItemHold(object sender, TouchEventArgs touchEvent)
        {
            // A hold with no listener is ignored before any lookup.
            if (dataSource == null || this.itemHold == null)
            {
                return;
            }

            DisplayObject itemTouched = (DisplayObject)sender;
            int index = GetChildIndex(itemTouched);

            this.itemHold(this, new ListViewItemEventArgs(index) { DisplayItem = itemTouched, Data = dataSource[index] });
        }

        protected void OnItemCountSet()
        {
            DisplayList();
            itemCountSet?.Invoke(this, EventArgs.Empty);
        }

        protected void SetSelectedIndexes(int[] indexes)
        {
            if (indexes == null)
            {
                // A null array clears the selection, because -1 matches no selected index and
                // every current selection is deselected.
                indexes = new int[] { INVALID_INDEX };
            }

            List<int> stay = new List<int>();

            // Remove existing selections that will no longer be selected
            for (int index = selectedIndexes.Count - 1; index >= 0; --index)
            {
                int selectedIndex = selectedIndexes[index];

                if (System.Array.IndexOf(indexes, selectedIndex) < 0)
                {
                    DeselectItemAt(selectedIndex);
                }
                else
                {
                    stay.Add(selectedIndex);
                }
            }

            // Add selections if they are not already selected
            for (int iIndex = 0, numIndexes = indexes.Length; iIndex < numIndexes; ++iIndex)
            {
                int index = indexes[iIndex];

                // Already-selected indexes are not selected again, so they raise no second
                // ItemSelect. Duplicates inside indexes itself are not filtered.
                if (stay.Contains(index))
                    continue;

                DisplayObject item = GetItemAt(index);

                if (dataSource != null && item != null)
                {
                    SelectItemAt(index);
                }
            }
        }

        protected void AddSelectedIndex(int index)
        {
            DisplayObject item = GetItemAt(index);

            if (dataSource != null && item != null)
            {
                SelectItemAt(index);
            }
        }

        protected void DeselectItemAt(int index)
        {
            if (itemDeselect != null)
            {
                itemDeselect(this, new ListViewItemEventArgs(index) { DisplayItem = items[index] });
            }

            // Remove drops only the first matching entry, so a repeated index stays selected once
            // more.
            selectedIndexes.Remove(index);
        }

        protected void SelectItemAt(int index)
        {
            // Without deselectWhenSelected no cap applies, and the same index can be appended more
            // than once.
            if (!deselectWhenSelected)
            {
                DisplayObject item = GetItemAt(index);
                if (item == null)
                    return;
                if (itemSelect != null)
                {
                    itemSelect(this, new ListViewItemEventArgs(index) { DisplayItem = items[index] });
                }

                selectedIndexes.Add(index);
                return;
            }

            // The count is taken before the add, so the cap triggers when the list was already
            // full. Example: cap 2 with two selected gives three entries, and DeselectItemAt then
            // receives the oldest or newest selected item index. A cap of -1 never triggers.
            int currentItemsSelected = selectedIndexes.Count;

            if (itemSelect != null)
            {
                itemSelect(this, new ListViewItemEventArgs(index) { DisplayItem = items[index] });
            }

            selectedIndexes.Add(index);

            if (maxSelectableItems != -1 && currentItemsSelected == maxSelectableItems)
            {
                int indexSelectedToBeDeselected = selectedIndexes[deselectOldest ? 0 : selectedIndexes.Count - 1];
                selectedIndexes.Sort();
                DeselectItemAt(indexSelectedToBeDeselected);
            }
        }

        /// <summary>
        /// <para>
        /// Sets an item at an exact index.
        /// </para>
        /// </summary>
        /// <param name="item">
        /// The item to set at index.
        /// </param>
        /// <param name="index">
        /// The index where we want to set the item.
        /// </param>
        protected virtual void SetItem(DisplayObject item, int index)
        {
            if (index < items.Count)
                RemoveItem(items[index], index);
            AddChildAt(item, index);
        }

        /// <summary>
        /// The item for the index: the create function's, else one of the type bound to the data's
        /// type, else one of the list's item type.
        /// </summary>
        protected virtual DisplayObject CreateItem(int index)
        {
            if (CreateItemFunction != null)
                return CreateItemFunction(index);

            Type type = itemType;
            object data = dataSource != null && index < dataSource.Size ? dataSource[index] : null;
            if (data != null && itemTypeByDataType.TryGetValue(data.GetType(), out Type boundType))
                type = boundType;
            return type != null ? (DisplayObject)Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// <para>
        /// Displays the items in the list.
        /// </para>
        /// </summary>
        public virtual void DisplayList()
        {
            while (items.Count > itemCount)
                RemoveItem(items[items.Count - 1]);

            for (int index = items.Count; index < itemCount; index++)
            {
                DisplayObject item = CreateItem(index);
                if (item == null)
                    break;
                AddChild(item);
            }
        }

        /// <summary>
        /// <para>
        /// Refreshes an item in the list. E.g. In the data source for this item, some of the item data has changed.
        /// </para>
        /// </summary>
        /// <param name="item">
        /// <para>
        /// The item that needs to be refreshed.
        /// </para>
        /// </param>
        public void RefreshItem(DisplayObject item)
        {
            int index = items.IndexOf(item);
            if (index >= 0 && itemData != null && dataSource != null && index < dataSource.Size)
                itemData(this, new ListViewItemEventArgs(index) { DisplayItem = item, Data = dataSource[index] });
        }

        /// <summary>
        /// <para>
        /// Refreshes all the items in the list. E.g. In the data source, some of the item data has changed.
        /// </para>
        /// </summary>
        public void RefreshItems()
        {
            for (int index = 0; index < items.Count; index++)
                RefreshItemAtIndex(index);
        }

        /// <summary>
        /// <para>
        /// Refreshes the item at the dataIndex. E.g. In the data source, at a certain index some of the item data has changed.
        /// </para>
        /// </summary>
        /// <param name="dataIndex">
        /// The index of the item that needs to be refreshed.
        /// </param>
        public void RefreshItemAtIndex(int dataIndex)
        {
            DisplayObject item = GetItemAt(dataIndex);
            if (item != null)
                RefreshItem(item);
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<ListView>(__FastAccessMap, this, token, level, value);
        }

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
