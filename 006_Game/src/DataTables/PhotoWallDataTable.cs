using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Newtonsoft.Json;

namespace Game.DataTables
{
    public class PhotoWallLocationData
    {
        [JsonProperty]
        public string SegmentId { get; private set; }
        [JsonProperty]
        public string RewardPool { get; private set; }
        /// <summary>
        /// This keeps the row's snake_case column name, unlike the other properties; renaming it
        /// changes the column it binds to.
        /// </summary>
        [JsonProperty]
        public int income_step { get; private set; }

        /// <summary>
        /// The segment's photos: the photo wall table's rows of this segment.
        /// </summary>
        public IEnumerable<PhotoWallSegmentData> PhotoDatas => Game.Components.Find.First<PhotoWallDataTable>()?.Photos.Where(photo => photo.SegmentId == SegmentId) ?? Enumerable.Empty<PhotoWallSegmentData>();
    }

    public class PhotoWallSegmentData
    {
        [JsonProperty]
        public string SegmentId { get; private set; }
        [JsonProperty]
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
            Photos = Refresh<List<PhotoWallSegmentData>, PhotoWallSegmentData>();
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

        /// <summary>
        /// The photos of every segment, one row a photo, in the table's order.
        /// </summary>
        public List<PhotoWallSegmentData> Photos { get; private set; } = new List<PhotoWallSegmentData>();
    }
}
