/*
 * Defines an inventory screen as a UIMenu subclass with a text field, a background clip, a close
 * button and a private Inventory reference. It overrides the stage-added and stage-removed hooks
 * and the back-key handler property. It has callbacks for an item being added or removed and a
 * method that fills a ScrollingList that is passed in. A tap on the close button is handled
 * separately from a private Close method.
 */
#pragma warning disable 109

namespace UserInterface.Screens
{
    using Game;

#line 2795 "..\..\..\stage_base\screens\InventoryScreen.fla"

#line 2796 "..\..\..\stage_base\screens\InventoryScreen.fla"
    using Game.Inventories;

#line 2797 "..\..\..\stage_base\screens\InventoryScreen.fla"
    using Game.Items;

#line 2798 "..\..\..\stage_base\screens\InventoryScreen.fla"

#line 2799 "..\..\..\stage_base\screens\InventoryScreen.fla"
    using Ixtarex.Engine.UI.Flash.Display;

#line 2800 "..\..\..\stage_base\screens\InventoryScreen.fla"
    using Ixtarex.Engine.UI.Flash.Events;

#line 2801 "..\..\..\stage_base\screens\InventoryScreen.fla"
    using System;

#line 2802 "..\..\..\stage_base\screens\InventoryScreen.fla"
    using System.Collections.Generic;

#line 2803 "..\..\..\stage_base\screens\InventoryScreen.fla"
    using UserInterface.Components;

#line 2804 "..\..\..\stage_base\screens\InventoryScreen.fla"
    using Screens;

#line 2805 "..\..\..\stage_base\screens\InventoryScreen.fla"

#line 2806 "..\..\..\stage_base\screens\InventoryScreen.fla"
    using Ixtarex.Engine.UI.Controls;

#line 2807 "..\..\..\stage_base\screens\InventoryScreen.fla"

#line 2808 "..\..\..\stage_base\screens\InventoryScreen.fla"
    using Game.Online;

#line 2808 "..\..\..\stage_base\screens\InventoryScreen.fla"
    using Ixtarex.Engine.UI.Flash.Text;

#line 2809 "..\..\..\stage_base\screens\InventoryScreen.fla"
    using System.Reactive.Linq;

#line 2942 "UI Code/InventoryScreen.as"
    using Ixtarex.Aspects;

#line 2943 "UI Code/InventoryScreen.as"
    using System.Runtime.CompilerServices;

    public class InventoryScreen : UIMenu, IFastAccess
    {
        /// <summary>
        /// Public fields, so the layout or other code can assign these display objects directly.
        /// </summary>
        public Ixtarex.Engine.UI.Flash.Text.Textfield textInventory;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip bg;
        public UIButton btnClose;
        /// <summary>
        /// Private, so only this screen's methods use this Inventory reference.
        /// </summary>
        private Game.Inventories.Inventory inventory;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Overrides UIMenu's BackKeyHandler as a get-only property, so callers can read which
        /// InteractiveObject handles the back key but cannot set it.
        /// </summary>
        public override InteractiveObject BackKeyHandler
        {
#line 2975 "UI Code/InventoryScreen.as"
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Overrides the stage-added hook; OnRemovedFromStage is its counterpart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
        }

#line 3012 "UI Code/InventoryScreen.as"
        /// <summary>
        /// Overrides the stage-removed hook, which pairs with OnAddedToStage.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
        }

#line 3024 "UI Code/InventoryScreen.as"
        /// <summary>
        /// Receives one IInventoryItem per call rather than a batch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnItemAdded(IInventoryItem item)
        {
        }

#line 3043 "UI Code/InventoryScreen.as"
        /// <summary>
        /// Has the same single-item shape as OnItemAdded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnItemRemoved(IInventoryItem item)
        {
        }

#line 3053 "UI Code/InventoryScreen.as"
        /// <summary>
        /// Takes the target list as a parameter instead of reading a field, so any ScrollingList
        /// can be passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillFromInventory(Ixtarex.Engine.UI.Controls.ScrollingList inventoryList)
        {
        }

#line 3065 "UI Code/InventoryScreen.as"
        /// <summary>
        /// Has the engine touch-event signature that button taps use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnClose_TouchTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

#line 3077 "UI Code/InventoryScreen.as"
        /// <summary>
        /// Private and parameterless, so only this class can call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Close()
        {
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InventoryScreen()
        {
        }

        /// <summary>
        /// Callable only through an IFastAccess reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
