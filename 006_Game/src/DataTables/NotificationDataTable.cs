/*
 * Holds the notification rows of a CRM-backed table component. Each time the base class reports
 * the table refreshed, the rows are parsed again into a list of NotificationData. The new list
 * replaces the one held before; start and stop only defer to the base class.
 */
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game.DataTables
{
    [Ixtarex.Engine.Component("DataTables/NotificationDataTable", true)]
    public class NotificationDataTable : Ixtarex.CaptainPlanet.CrmTableComponent, IFastAccess
    {
        #region Fields
        /// <summary>
        /// Null until the first refresh, because the property has no initializer and only
        /// OnTableRefreshed assigns it.
        /// </summary>
        public List<NotificationData> NotificationData { get; private set; }

        #endregion        

        #region Unity Methods
        public override void OnStart()
        {
            base.OnStart();
        }
        public override void OnStop()
        {
            base.OnStop();
        }
        private void OnBeforeNotificationsScheduled()
        {
        }
        #endregion

        #region API Methods
        
        #endregion

        #region Refresh and Trigger Methods
        protected override void OnTableRefreshed()
        {
            // Builds a new list from the table's rows and swaps it in, so a list read before this
            // refresh keeps the earlier rows.
            NotificationData = Refresh<List<NotificationData>, NotificationData>();
        }
        #endregion

        /// <summary>
        /// Fast-access writes tagged with this token are forwarded unchanged to
        /// CrmTableComponent.SetFastValue, the base class's.
        /// </summary>
        [FastToken(-394126160, 0)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            base.SetFastValue(token, level, value);
        }
    }
}
