/*
 * Keeps the avatar rows loaded from the table in a list, which is replaced on each table refresh,
 * and offers the subset that the inventory reports as enabled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Inventories;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Game.DataTables;

namespace Game.DataTables
{
    [Component("DataTables/AvatarDataTable", true)]
    public class AvatarDataTable : CrmTableComponent, IFastAccess
    {
        private List<AvatarData> avatars;

        public List<AvatarData> AvatarDatas
        {
            get { return avatars; }
            private set { avatars = value; }
        }
        /// <summary>
        /// Rebuilt on every read by filtering through Inventory.IsEnable, so each call returns a
        /// new list. Reading it before the first refresh throws, because the list is still null.
        /// </summary>
        public List<AvatarData> EnabledAvatars => AvatarDatas.Where(data => Inventory.IsEnable(data)).ToList();

        protected override void OnTableRefreshed()
        {
            base.OnTableRefreshed();
            AvatarDatas = Refresh<List<AvatarData>, AvatarData>();
        }
        
        public AvatarDataTable()
        {
        }


        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
