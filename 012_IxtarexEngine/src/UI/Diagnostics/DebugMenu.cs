/*
 * Shows a debug menu with a category list, the items of the chosen category, a filter text field
 * and close, cancel and apply buttons, all sized from the stage in UpdateLayout. Init binds the
 * item list to filteredItems and the category list to the data's category list by reference, so
 * views are refreshed by refilling those lists and resetting. While the menu is on stage a push
 * rebuilds the data and picks a category, a pop stops DebugMenuManager, and a tap away from the
 * background disposes the menu's state.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Data.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public class DebugMenu : Controls.Menu
    {
        private Ixtarex.Engine.UI.Flash.Display.Sprite background;
        /// <summary>
        /// Data must be set before Init runs, since Init wraps its category list.
        /// </summary>
        public DebugMenuData Data { set { data = value; } }
        public string Category { set { currentCategory = value; } }

        // All Items that we have
        private DebugMenuData data;
        // Items that are displayed in the item list filtered by filter text
        List<MenuItem> filteredItems = new List<MenuItem>();
        // Item list view
        private Controls.ScrollableListView listViewItems;
        // Category list view
        private Controls.ScrollableListView listViewCategories;
        // Current category
        private string currentCategory = null;
        // Filter textfield
        private Textfield txtFilter;
        // Button close
        private Controls.Button btnClose;
        // Button cancel
        private Controls.Button btnCancel;
        // Button apply
        private Controls.Button btnApply;

        /// <summary>
        /// Divides the stage size before the viewport caps apply; 2 on a 1920x1080 stage gives a
        /// 960x540 viewport.
        /// </summary>
        protected float MenuScale = 1.0f;

        public DebugMenu()
        {
        }

        protected override void Init()
        {
            base.Init();

            txtFilter.TextChanged += TxtFilter_TextChanged;

            background = GetManagedSprite<Sprite>("DarkBackground");
            background.Visible = true;
            background.MouseEnabled = true;
            AddControl(background);

            listViewItems = GetControl<Controls.ScrollableListView>("ListViewItems");
            listViewItems.Visible = true;
            // The source wraps filteredItems itself, not a copy, so UpdateItems can refill that
            // list and reset the view to show the new items.
            listViewItems.ItemDataSource = new DataListSource<MenuItem>(filteredItems);
            listViewItems.ItemDataHandler = ItemDataHandler;
            AddControl(listViewItems);

            listViewCategories = GetControl<Controls.ScrollableListView>("ListViewCategories");
            listViewCategories.Visible = true;
            // Also shared by reference: UpdateData clears data.allCategories in place, and this
            // source keeps seeing whatever that list holds.
            listViewCategories.ItemDataSource = new DataListSource<MenuCategory>(data.allCategories);
            listViewCategories.ItemDataHandler = CategoryDataHandler;
            AddControl(listViewCategories);

            btnClose = GetControl<Controls.Button>("ButtonClose");
            btnClose.MouseEnabled = true;
            btnClose.Visible = true;
            AddControl(btnClose);

            btnCancel = GetControl<Controls.Button>("ButtonCancel");
            btnCancel.MouseEnabled = true;
            btnCancel.Visible = true;
            AddControl(btnCancel);

            btnApply = GetControl<Controls.Button>("ButtonApply");
            btnApply.MouseEnabled = true;
            btnApply.Visible = true;
            AddControl(btnApply);

            // Push, pop and tap handlers are attached only while the menu is on stage and detached
            // when it leaves.
            AddedToStage += DebugMenu_AddedToStage;
            RemovedFromStage += DebugMenu_RemovedFromStage;

        }

        private void DebugMenu_AddedToStage(object sender, EventArgs e)
        {
            Push += DebugMenu_Push;
            Pop += DebugMenu_Pop;
            TouchTap += DebugMenu_TouchTap;
        }

        protected void DebugMenu_RemovedFromStage(object sender, EventArgs e)
        {
            Push -= DebugMenu_Push;
            Pop -= DebugMenu_Pop;
            TouchTap -= DebugMenu_TouchTap;
        }

        private void TxtFilter_TextChanged(object sender, EventArgs args)
        {
            UpdateItems();
        }

        private void DebugMenu_Push(object sender, Controls.MenuEventArgs e)
        {
            UpdateData();
            UpdateItems();
        }

        private void DebugMenu_Pop(object sender, EventArgs e)
        {
            DebugMenuManager.Stop();
        }

        private void DebugMenu_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            // Every object under the tap point is examined. obj ends as the top object of the last
            // hit that is not the stage, or null when that top object is a button other than
            // close, cancel or apply; hitting any of those three sets the flag.
            List<DisplayObject> hits = stage.GetObjectsUnderPoint(touchEvent.GlobalPosition);
            DisplayObject obj = null;
            bool isCloseOrCancelOrApply = false;
            for (int i = 0; i < hits.Count; i++)
            {
                if (hits[i] != stage)
                {
                    // Get top object
                    obj = Util.DisplayObjectUtils.GetTopObject(hits[i]);
                    // Try to cast to a button
                    Controls.Button button = obj as Controls.Button;
                    // Check that we have a button and that the close and cancel button are not using it
                    if (button != null)
                    {
                        if ((btnClose != null && button == btnClose) || (btnCancel != null && button == btnCancel) || (btnApply != null && button == btnApply))
                        {
                            isCloseOrCancelOrApply = true;
                        }
                        else
                        {
                            obj = null; // Ignore the object if it isn't the close button or cancel button or apply
                        }
                    }
                }
            }

            // The state is disposed when the background is not under the point or obj is null,
            // unless one of the three buttons was hit.
            if (obj == null || !hits.Contains(background))
            {
                if (isCloseOrCancelOrApply == false)
                {
                    StateManager.DisposeState(this);
                }
            }
        }

        void UpdateData()
        {
            // Both lists are emptied before the values trigger, so the menu shows only what is
            // added after this point.
            data.allItems.Clear();
            data.allCategories.Clear();

            MenuManager.TriggerDebugUpdateValues();

            if (data.allCategories.Count > 0)
            {
                // The "Debug" category is preferred; otherwise a category chosen earlier is kept,
                // and the first one wins only when none was chosen. With categories Audio and Net
                // and no earlier choice, Audio is picked.
                foreach (MenuCategory c in data.allCategories)
                {
                    if (c.Label == "Debug")
                    {
                        currentCategory = c.Label;
                        break;
                    }
                }

                if (currentCategory == null)
                {
                    currentCategory = data.allCategories[0].Label;
                }
            }
            else
            {
                currentCategory = null;
            }
        }

        void UpdateItems()
        {
            filteredItems.Clear();
            foreach (MenuItem item in data.allItems)
            {
                if (item.Category == currentCategory)
                {
                    // A null or empty filter keeps every item of the category; otherwise the test
                    // is a case-insensitive substring match on the label, so "vol" keeps
                    // "Master_Volume".
                    if (txtFilter.Text != "" && txtFilter.Text != null)
                    {
                        if (item.Label.ToLower().Contains(txtFilter.Text.ToLower()))
                        {
                            filteredItems.Add(item);
                        }
                    }
                    else
                    {
                        filteredItems.Add(item);
                    }
                }
            }
            listViewItems.Reset();

            // The current category is found by label, then located in the category source by
            // reference to select its row; when no category has that label, SelectedIndex is left
            // as it was.
            MenuCategory category = this.data.allCategories.Find(delegate (MenuCategory mc) { return mc.Label == this.currentCategory; });

            listViewCategories.CalculateNextVisibleItemIndex();
            for (int i = 0; i < listViewCategories.ItemDataSource.Count; ++i)
            {
                DataListSource<MenuCategory> itemDataSource = (DataListSource<MenuCategory>)listViewCategories.ItemDataSource;
                if (itemDataSource.entries[i] == category)
                {
                    listViewCategories.SelectedIndex = i;
                    break;
                }
            }
        }

        protected void ItemDataHandler(object sender, Controls.ListViewItemEventArgs e)
        {
            // Row indexes at or past the filtered count add nothing.
            if (e.ItemIndex < filteredItems.Count)
            {
                e.Data.TryAddChild(filteredItems[e.ItemIndex]);
            }
        }

        protected void CategoryDataHandler(object sender, Controls.ListViewItemEventArgs e)
        {
            MenuCategory cat = (MenuCategory)listViewCategories.ItemDataSource[e.ItemIndex];
            // Underscores in category labels are shown as spaces, and the current category's row
            // gets a yellow background, the others black.
            e.TextLabel.Text = cat.Label.Replace("_", " ");
            e.TextLabel.BackColor = currentCategory == cat.Label ? System.Drawing.Color.Yellow.ToArgb() : System.Drawing.Color.Black.ToArgb();
        }

        // Override UpdateLayout function
        public override void UpdateLayout()
        {
            base.UpdateLayout();

            // The viewport is the stage size over MenuScale, capped at 1280 by 960; positions
            // below are measured from its centre, where the background is placed, so half a size
            // reaches an edge.
            layout.viewportWidth = System.Math.Min(stage.StageWidth / MenuScale, 1280.0f);
            layout.viewportHeight = System.Math.Min(stage.StageHeight / MenuScale, 960.0f);
            // minSpace is a 15-pixel margin in screen units; four margins are taken off the
            // viewport's width and height to size the panel.
            float minSpace = Utils.ConvertIPadPixelsToScreenRatio(15);
            float maxWidth = layout.viewportWidth - minSpace * 4;
            float maxHeight = layout.viewportHeight - minSpace * 4;

            if (background != null)
            {
                background.Scale(maxWidth / background.Width, maxHeight / background.Height);
                background.Position(0, 0);
            }

            if (listViewCategories != null)
            {
                // The category list takes 20% of the width but no less than 250 converted pixels,
                // one margin in from the left edge; both lists leave 75 converted pixels plus a
                // margin of height for the row of the filter and buttons.
                listViewCategories.Width = (float)(System.Math.Max(maxWidth * 0.2f, Utils.ConvertIPadPixelsToScreenRatio(250)));
                listViewCategories.Height = maxHeight - Utils.ConvertIPadPixelsToScreenRatio(75) - minSpace;
                listViewCategories.Position(-layout.viewportWidth * 0.5f + minSpace + listViewCategories.Width * 0.5f, -maxHeight * 0.5f + minSpace + listViewCategories.Height * 0.5f);
            }

            if (listViewItems != null)
            {
                // The item list takes the other 80% less a margin, one margin in from the right
                // edge.
                listViewItems.Width = maxWidth * 0.8f - minSpace;
                listViewItems.Height = maxHeight - Utils.ConvertIPadPixelsToScreenRatio(75) - minSpace;
                listViewItems.Position(layout.viewportWidth * 0.5f - minSpace - listViewItems.Width * 0.5f, -maxHeight * 0.5f + minSpace + listViewItems.Height * 0.5f);
            }

            if (txtFilter != null)
            {
                txtFilter.Y = -maxHeight * 0.5f + minSpace * 0.5f;
                // The filter field is at least 200 wide and sits 25 further in than the category
                // list's edge.
                txtFilter.Width = (float)System.Math.Max(200, txtFilter.Width);
                txtFilter.X = -layout.viewportWidth * 0.5f + minSpace + txtFilter.Width * 0.5f + 25;
            }

            if (btnClose != null && btnCancel != null && btnApply != null)
            {
                // Buttons go right to left on the top row: close one margin in from the right
                // edge, then cancel with a 15 gap, then apply with a 10 gap, since its 25 offset
                // already counts cancel's 15.
                btnClose.Position(layout.viewportWidth * 0.5f - minSpace - btnClose.Width * 0.5f, -maxHeight * 0.5f + minSpace * 0.5f);
                btnClose.Visible = true;
                btnCancel.Position(layout.viewportWidth * 0.5f - minSpace - btnClose.Width - btnCancel.Width * 0.5f - 15, -maxHeight * 0.5f + minSpace * 0.5f);
                btnCancel.Visible = true;
                btnApply.Position(layout.viewportWidth * 0.5f - minSpace - btnClose.Width - btnCancel.Width - btnApply.Width * 0.5f - 25 , -maxHeight * 0.5f + minSpace * 0.5f);
                btnApply.Visible = true;
            }
        }
    }
}
