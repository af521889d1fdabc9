/*
 * A component table that maps effect ids to VFX rows. Each refresh reloads Items and then checks
 * that every row's Filename resolves through EffectManager. It logs an error for each row that
 * does not resolve, but keeps that row in Items.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json;
using Game.LevelEnd;

namespace Game.DataTables
{
    [Component("DataTables/VFXDataTable")]
    public class VFXDataTable : CrmTableComponent, IFastAccess
    {
        public Dictionary<string, VFXData> Items { private set; get; }
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        protected override void OnTableRefreshed()
        {
            Items = Refresh<Dictionary<string, VFXData>, VFXData>();
            // Validate runs on the newly loaded Items and needs EffectManager.Instance to exist at
            // refresh time.
            Validate();
        }

        private void Validate()
        {
            foreach(KeyValuePair<string, VFXData> entry in Items)
            {
                if(EffectManager.Instance.GetEffect(entry.Value.Filename) == null)
                {
                    // The message gives both the id and the filename so the row can be found; the
                    // refresh carries on after logging.
                    Ixtarex.Logs.Log.Error(LogTag.VFXDataTable.ToString(), "VFXDataTable validation: " + "Effect not found in PackTable! \r\n" +
                        " effect ID = " + entry.Key + ", effect filename = " + entry.Value.Filename);
                }
            }
        }

        #region IFastAccess

        void IFastAccess.SetFastValue(int token, int level, object value) { FastAccess.SetFastValue<VFXDataTable>(__FastAccessMap, this, token, level, value); }

#endregion
    }
}
