/*
 * Loads the piggy bank settings from a CRM table component. On each refresh the rows are parsed as
 * PiggyBank.PiggyBankDataProvider, and the first row is kept behind the IPiggyBankDataProvider
 * interface.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;

namespace Game.DataTables
{
    [Ixtarex.Engine.Component("DataTables/PiggyBankDataTable", true)]
    public class PiggyBankDataTable : Ixtarex.CaptainPlanet.CrmTableComponent, IFastAccess
    {
        #region Fields
        public IPiggyBankDataProvider PiggyBankData { get; set; }    

        #endregion        

        #region API Methods
        #endregion

        #region Refresh and Trigger Methods
        protected override void OnTableRefreshed()
        {
            // Only the first parsed row is used; any further rows are parsed and dropped.
            var piggyBankData = Refresh<List<PiggyBank.PiggyBankDataProvider>, PiggyBank.PiggyBankDataProvider>().FirstOrDefault() as IPiggyBankDataProvider;
            // An empty table gives null from FirstOrDefault, and so does a row the as-cast
            // rejects; after the error is logged, PiggyBankData keeps its previous value.
            if (piggyBankData == null)
            {
                Log.Error("Parsed value is not of expected type :" + typeof(IPiggyBankDataProvider));
                return;
            }

            this.PiggyBankData = piggyBankData;
        }
        #endregion

        [FastToken(-1164280754, 0)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            base.SetFastValue(token, level, value);
        }
    }
}
