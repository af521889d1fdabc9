using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.CaptainPlanet;
using Ixtarex.Aspects;
using Game.DataTables;

namespace Game.DataTables
{
    /// <summary>
    /// Table component holding localization and photo id rows. Both lists stay null until assigned;
    /// nothing initialises them to empty.
    /// </summary>
    [Component("DataTables/AlbumPageDataTable", true)]
    public class AlbumPageDataTable : CrmTableComponent, IFastAccess
    {
        private List<LocalizationIds> locIds;
        private List<PhotoIds> photoIds;

        public List<LocalizationIds> LocIds
        {
            get { return locIds; }
            private set { locIds = value; }
        }        
        public List<PhotoIds> PhotoIds
        {
            get { return photoIds; }
            private set { photoIds = value; }
        }
        
        /// <summary>
        /// Each row names a character type ("Id") with its page's localization id ("LocId") and
        /// photo id ("PhotoId").
        /// </summary>
        protected override void OnTableRefreshed()
        {
            base.OnTableRefreshed();
            LocIds = this.Refresh<List<LocalizationIds>, LocalizationIds>();
            PhotoIds = this.Refresh<List<PhotoIds>, PhotoIds>();
        }
        
        public AlbumPageDataTable()
        {
        }

        /// <summary>
        /// The localization id of the album page of the character type.
        /// </summary>
        public string GetLocalizedTitle(CharacterType characterType)
        {
            return LocIds.First(row => row.Id == characterType).LocId;
        }

        /// <summary>
        /// The photo id that the album page of the character type shows.
        /// </summary>
        public string GetPageMaterial(CharacterType characterType)
        {
            return PhotoIds.First(row => row.Id == characterType).PhotoId;
        }


        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
