using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Components
{
    /// <summary>
    /// The economy's balance data: its data table.
    /// </summary>
    [Component("Components/EconomyBalanceData")]
    public class EconomyBalanceData : Component
    {
        public EconomyDataTable EconomyDataTable => Find.First<EconomyDataTable>();
    }
}
