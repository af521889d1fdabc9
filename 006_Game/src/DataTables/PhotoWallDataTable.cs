using System;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;

namespace Game.DataTables
{
    public class PhotoWallLocationData
    {
        public string SegmentId { get; private set; }
        public string RewardPool { get; private set; }
        /// <summary>
        /// This keeps the row's snake_case column name, unlike the other properties; renaming it
        /// changes the column it binds to.
        /// </summary>
        public int income_step { get; private set; }
    }

    public class PhotoWallSegmentData
    {
        public string SegmentId { get; private set; }
        public string POI { get; private set; }
    }

    [Ixtarex.Engine.Component("DataTables/PhotoWallDataTable", true)]
    public partial class PhotoWallDataTable : Ixtarex.CaptainPlanet.CrmTableComponent, IFastAccess
    {
        #region Fields
        public event Action OnRefreshed;

        #endregion        

        #region Refresh and Trigger Methods
        protected override void OnTableRefreshed()
        {
            TriggerOnRefreshed();
        }

        private void TriggerOnRefreshed()
        {
            OnRefreshed?.Invoke();
        }
        #endregion

        /// <summary>
        /// Fast-access writes for this token are forwarded unchanged to
        /// CrmTableComponent.SetFastValue, the base class's.
        /// </summary>
        [FastToken(1375465361, 0)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            base.SetFastValue(token, level, value);
        }
    }
}
