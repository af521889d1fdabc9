/*
 * Keeps a lid's Data and UI in step: a Changed on either side copies the tile type and target
 * amount to the other side. Start subscribes both directions, then copies the data into the UI
 * once. Stop unsubscribes both. Data and UI must be set before Start.
 */
namespace Game.Scripts.BasketWithBerriesMechanic.LidComponents
{
    public class DataAndUISynchronizer
    {
        private Data data;
        private UI ui;
        public Data Data { set => data = value; }
        public UI UI { set => ui = value; }

        public void Start()
        {
            StartSyncingDataAndUI();
            InitUIFromData();
        }
 
        public void Stop()
        {
            StopSyncingDataAndUI();
        }

        private void StartSyncingDataAndUI()
        {
            data.Changed += InitUIFromData;
            ui.Changed += InitDataFromUI;
        }

        private void StopSyncingDataAndUI()
        {
            data.Changed -= InitUIFromData;
            ui.Changed -= InitDataFromUI;
        }

        /// <summary>
        /// These copies set plain properties, which raise no Changed, so a copy cannot bounce back
        /// to the other side.
        /// </summary>
        private void InitUIFromData()
        {
            ui.TileTypeToCollect = data.TileTypeToCollect;
            ui.TargetAmount = data.TargetAmount;
        }

        private void InitDataFromUI()
        {
            data.TileTypeToCollect = ui.TileTypeToCollect;
            data.TargetAmount = ui.TargetAmount;
        }
    }
}
