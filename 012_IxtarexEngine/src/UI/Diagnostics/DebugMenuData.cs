/*
 * Holds the debug menu's items and their categories, adding one category per distinct item
 * category in first-seen order.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public class DebugMenuData
    {
        public event DataChangedDelegate DataChanged;
        internal List<MenuItem> allItems = new List<MenuItem>();
        internal List<MenuCategory> allCategories = new List<MenuCategory>();

        public DebugMenuData()
        {
        }

        public void AddItem(MenuItem item)
        {

            // An item whose category and label both match one already held is dropped; the test
            // uses the category as passed, before an empty one becomes "Debug".
            foreach (MenuItem i in allItems)
            {
                if (i.Category == item.Category && i.Label == item.Label)
                {
                    return;
                }
            }

            if (String.IsNullOrEmpty(item.Category))
            {
                item.Category = "Debug";
            }

            allItems.Add(item);

            MenuCategory category = allCategories.Find(delegate (MenuCategory mc) { return mc.Label == item.Category; });
            if (category == null)
            {
                // Adding ("Audio","Mute") then ("Audio","Volume") creates a single Audio category.
                allCategories.Add(new MenuCategory(item.Category));
            }
        }

        public void OnDataChanged()
        {
            if (DataChanged != null)
            {
                DataChanged();
            }
        }

        public delegate void DataChangedDelegate();
    }
}
