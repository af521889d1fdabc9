using Game.DataTables;

namespace Game.Components
{
    /// <summary>
    /// The economy's balance data: its data table.
    /// </summary>
    public class EconomyBalanceData
    {
        public EconomyDataTable EconomyDataTable => Find.First<EconomyDataTable>();
    }
}
