/*
 * A top bar control holding the life, SC and star slots, reached through a static Instance. Each
 * constructor call stores itself as that instance. Show and Hide take an anim flag that defaults
 * to true. The static Hidden flag can be read anywhere but set only inside this class, and the
 * OnShowTopbarCompleted action can be assigned by callers.
 */
using System;
using System.Collections.Generic;
using Game.DataTables;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.MovieClips
{
    public class Topbar : Control, IFastAccess
    {
        public TopbarSlotLife topbarLife;
        public TopbarSlotSC topbarSC;
        public TopbarSlotStar topbarStar;

        public const float TopMargin = 32;

        const float animTime = 300f;

        /// <summary>
        /// Static, so it describes the one top bar shared across the program rather than any single
        /// instance.
        /// </summary>
        public static bool Hidden
        {
            get;
            private set;
        }

        private Ixtarex.Engine.UI.Animation.Tween tween;

        /// <summary>
        /// Returns the field written by the constructor; it creates nothing, so it is null until a
        /// Topbar has been built.
        /// </summary>
        public static Topbar Instance
        {
            get
            {
                return topbar;
            }
        }

        static Topbar topbar;

        private bool ShowIsInProcess;

        /// <summary>
        /// A public Action field, so callers can assign it or combine handlers with +=.
        /// </summary>
        public Action OnShowTopbarCompleted;

        /// <summary>
        /// Each construction overwrites the static reference, so Instance always returns the most
        /// recently built Topbar.
        /// </summary>
        public Topbar()
        {
            Topbar.topbar = this;
        }

        private void Topbar_RemovedFromStage(object sender, EventArgs e)
        {
        }

        private void Topbar_AddedToStage(object sender, EventArgs e)
        {
        }

        public void Show(bool anim = true)
        {
        }

        public void OnShowTopbarTweenCompleted(object obj)
        {
        }

        public void Hide(bool anim = true)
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
