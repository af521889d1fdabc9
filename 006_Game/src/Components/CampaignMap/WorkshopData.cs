using Game.DataTables;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// A workshop POI, which earns coins on each sale.
    /// </summary>
    public class WorkshopData : CampaignDataTable.PoiData
    {
        public int RevenuePerSaleCoins { get; set; }

        public int GetRevenuePerSaleCoins()
        {
            return RevenuePerSaleCoins;
        }
    }
}
