/*
 * A top-bar slot for a life currency, with an add button, a time text field and an infinity clip.
 * Tapping it opens the main menu's HeartInfo, creating it on first use. CanEnter rejects
 * destination screens whose exact type is listed in disabledOn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Screens;

namespace UserInterface.MovieClips
{
    public class TopbarSlotLife : TopbarSlot, IFastAccess
    {
        public UIButton buttonAdd;

        public UITextField textTime;

        public MovieClip infinity;

        /// <summary>
        /// The setter is public but the getter private, so outside code can only write this flag.
        /// </summary>
        public bool ShouldUpdate { set; private get; }

        private CurrencyType LifeType;

        /// <summary>
        /// Empty as declared, so CanEnter returns true for every destination screen unless entries
        /// are added.
        /// </summary>
        readonly Type[] disabledOn = {  };

        protected override bool CanEnter
        {
            get
            {
                // Compares the exact runtime type, so a subclass of a listed screen does not
                // match. It throws if ScreenManager.Instance or DestinationScreen is null.
                if (disabledOn.Contains(ScreenManager.Instance.DestinationScreen.GetType()))
                    return false;

                return true;
            }
        }

        public void Init(CurrencyType lifeType)
        {
        }

        protected override void OnTouchTap(object sender, TouchEventArgs touchEvent)
        {
            // The type pattern binds menu only when Instance is a non-null MainMenu, so a tap with
            // no main menu does nothing.
            if (UserInterface.Screens.MainMenu.Instance is UserInterface.Screens.MainMenu menu)
                StartShowHeartInfo(menu);
        }

        /// <summary>
        /// async void, so OnTouchTap does not wait for it and cannot catch its exceptions. The menu
        /// parameter is not read; each step reads MainMenu.Instance again.
        /// </summary>
        protected async void StartShowHeartInfo(UserInterface.Screens.MainMenu menu)
        {
            // A separate null check, since this method reads Instance itself instead of using the
            // passed menu.
            if (UserInterface.Screens.MainMenu.Instance == null)
                return;
            // HeartInfo is created once, awaited, and stored on the menu, so later taps reuse the
            // cached object.
            if (UserInterface.Screens.MainMenu.Instance.HeartInfo == null)
                UserInterface.Screens.MainMenu.Instance.HeartInfo = await UserInterface.UIExtended.Extra.HeartInfo.CreateWithUI(UserInterface.Screens.MainMenu.Instance);
            // Instance is read again after the await, so Show and Update go to whichever menu is
            // current once creation finishes.
            UserInterface.Screens.MainMenu.Instance.HeartInfo.Show();
            UserInterface.Screens.MainMenu.Instance.HeartInfo.Update();
        }


        public override void Dispose()
        {
        }

        protected override void Economy_OnCurrencyChanged(CurrencyType currency, long amount)
        {
        }

        protected override void InitValue(Game.Components.Economy economy, bool instant = true)
        {
        }

        private void Instance_Tick(object sender, EventArgs e)
        {
        }

        public void UpdateLife()
        {
        }

        public void SetTime(string s)
        {
        }

        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
