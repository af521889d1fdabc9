/*
 * On creation it subscribes to the shared CaptainPlanet instance's OnGaiaInitialized event, and on
 * destroy it unsubscribes. When that event fires, it picks the local compliance asset if one is
 * set, else the default, and switches the GFSM component on the same GameObject to the compliancy
 * state.
 */
using System;
using Ixtarex.CaptainPlanet;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Sequences;
using System.Threading.Tasks;

namespace Game.Components
{
    [Component("Components/CompliancyConfigManager")]
    public class CompliancyConfig : Component, IFastAccess
    {
        private TaskCompletionSource<bool> LoadSaveDataTask = new TaskCompletionSource<bool>();

        /// <summary>
        /// Default asset path, used when no local asset is set.
        /// </summary>
        [@Serializable(SerializationScheme.FastAccess)]
        public string CompliancyAsset
        {
            get;
        } = "Containers/ComplianceCheckContainer1";

        /// <summary>
        /// Null by default; when set, it takes the place of CompliancyAsset.
        /// </summary>
        [@Serializable(SerializationScheme.FastAccess)]
        public string CompliancyAssetLocal
        {
            get;
        } = null;

        [@Serializable(SerializationScheme.FastAccess)]
        public string UserRewardsID
        {
            private get;
            set;
        }

        /// <summary>
        /// Paired with the removal in OnDestroy, so the shared instance does not call into a
        /// destroyed component.
        /// </summary>
        protected override void OnCreate()
        {
            CaptainPlanet.Instance.OnGaiaInitialized += OnGaiaInitialized;
        }

        protected override void OnDestroy()
        {
            CaptainPlanet.Instance.OnGaiaInitialized -= OnGaiaInitialized;
        }

        /// <summary>
        /// Once the online services have started, the game enters the compliance screen with the
        /// local compliance asset, else the shipped one.
        /// </summary>
        public void OnGaiaInitialized(CaptainPlanet.ConnectionStatus configStatus, string message)
        {
            CompliancyAct(CompliancyAssetLocal ?? CompliancyAsset);
        }

        /// <summary>
        /// Looks up the GFSM on this component's GameObject at call time and activates the
        /// compliancy state on it.
        /// </summary>
        async void CompliancyAct(string assetName)
        {
            var _gfsm = GameObject.GetComponent<GFSM>();
            _gfsm.ActivateState(GameStatesID.State_Compliancy);
        }
    }
}
