/*
 * Holds the credits rows as CreditsData items. Each table refresh replaces Credits with the list
 * returned by the inherited Refresh call. SetFastValue writes a level-0 value into
 * protectedCrmData at the index mapped for its token, and ignores other levels.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables
{
    public class CreditsData : GenericElement<string>
    {
        /// <summary>
        /// Id, Order and FormatType can be assigned from any class but read only inside
        /// CreditsData.
        /// </summary>
        public string Id { set; private get; }

        public int Order { set; private get; }

        public string FormatType { set; private get; }
    }

    [Component("DataTables/CreditsDataTable", true)]
    public class CreditsDataTable : CrmTableComponent, IFastAccess
    {
        public IReadOnlyList<CreditsData> Credits { get; private set; }

        protected override void OnTableRefreshed()
        {
            Credits = Refresh<List<CreditsData>, CreditsData>();
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level){
                case 0: {
                    this.protectedCrmData[__FastAccessMap[new FastTokenKey(0,token)]] = value;
                    break;
                }
            }
        }
    }
}
