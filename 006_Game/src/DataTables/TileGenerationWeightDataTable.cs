/*
 * Registers a table component under the path DataTables/TileGenerationWeight. It declares no rows
 * or refresh handling of its own, so it has only what CrmTableComponent provides.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;

namespace Game.DataTables
{
    [Component("DataTables/TileGenerationWeight", true)]
    public class TileGenerationWeightDataTable : CrmTableComponent, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TileGenerationWeightDataTable()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
