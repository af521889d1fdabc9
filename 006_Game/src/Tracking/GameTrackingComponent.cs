using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using Game.Components;
using Game.Scripts;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Game.Tracking
{
    public class GameTrackingComponent : Component
    {
        #region Tracked values
        // The values that the tracking records name; each enum holds the members they use.
        public enum ItemName { NONE, Flame_Wings, Ascended_Ice_Rocket }
        public enum Chapter { None }
        public enum DlcAssetName { Background, Cancel, Error_Character, Error_Content, NotAvailable, Success, Success_Character, Success_Content, Update }
        public enum DlcDownloadLocation { Main, Popup }
        public enum GameLanguage { English }
        public enum IncomeCriteria { Content_Item_Obt, MiniEvent }
        public enum IncomeSource { Level_Win }
        public enum InternetConnection { None, Mobile, Wi_Fi }
        public enum InventoryTrigger { Game_load }
        public enum LocationList { LocationInternetPopup }
        public enum Narrative { PoiCityPark }
        public enum ObjectiveStatus { CullCandy }
        public enum PhotoStatus { Before_blurring }
        public enum PlayerStatus { NotLoggedIn, LoggedIn }
        public enum PoiId { BtnInGameShop }
        public enum QuestStatus { Started }
        public enum QuestType { Mr_Clean }
        public enum RepeatReason { Technical }
        public enum Result { Failed }
        public enum Screen { Unknown }
        public enum SpendAction { Wheel }
        public enum TutorialAction { IntroCompleted }
        public enum TutorialProgress { pre0 }
        public enum UiAction { cancel }
        public enum WinStreakEventType { End }
        #endregion

        /// <summary>
        /// The chapter of the game the player is in; None before signing in.
        /// </summary>
        public Chapter State { get; set; }

        /// <summary>
        /// The step the online login stopped at, as the login's tracking reports it ("no_internet",
        /// "no_timetoken").
        /// </summary>
        public string loginLog { get; set; }

        /// <summary>
        /// Where the current action comes from, as the currency records' origins number it.
        /// </summary>
        public int ActionOrigin { get; set; }

        /// <summary>
        /// Records a currency gained or spent, with the values the callback fills in.
        /// </summary>
        public void CurrencyIncome(System.Action<DataClasses.CurrencyItemIncomeArgs> fill)
        {
            var args = new DataClasses.CurrencyItemIncomeArgs();
            fill(args);
            Log.Info("Tracking", $"{args.CurrencyType} +{args.CurrencyAmountObtained} = {args.CurrencyAmountBalance} from {args.ObtainingOrigin} {args.RewardName}");
        }

        public void CurrencySpent(System.Action<DataClasses.CurrencySpentArgs> fill)
        {
            var args = new DataClasses.CurrencySpentArgs(default, 0);
            fill(args);
            Log.Info("Tracking", $"{args.CurrencyType} -{args.CurrencyAmountSpent} = {args.CurrencyAmountBalance} for {args.ConsumingOrigin}");
        }

        public void TrackDlcChapter(DlcAssetName name, DlcDownloadLocation location, InternetConnection connection, PlayerStatus status)
            => Log.Info("Tracking", $"DLC {name} from {location} on {connection}, {status}");

        public void TrackDlcError(Manhattan.Result error)
            => Log.Info("Tracking", $"DLC error {error.Code}: {error.Description}");

        public void TrackDlcOpenPopup(LocationList location)
            => Log.Info("Tracking", $"DLC popup opened at {location}");

        public void TrackEventState(string id, string tag, IncomeSource incomeSource, Game.SocialEvents.TleType tleType, long startTicks, string connectionStatus)
            => Log.Info("Tracking", $"event {id} ({tag}, {incomeSource}, {tleType}) started at {startTicks}: {connectionStatus}");

        public void EventRewardReceived(string reward, int amount, string origin)
            => Log.Info("Tracking", $"event reward {reward} x{amount} ({origin})");

        /// <summary>
        /// Forgets the device's tracking id in the online services, as when the player declines data
        /// collection.
        /// </summary>
        public void CaptainPlanetReset() => Ixtarex.CaptainPlanet.CaptainPlanet.Gaia_ResetDeviceGLUID();

        /// <summary>
        /// Request handler whose payload is a JSON object, assigned through JSonData.
        /// </summary>
        public class TrackingRequestHandler : RequestHandler
        {
            public JObject JSonData { [MethodImpl( MethodImplOptions.NoInlining )] set{} }
        }
    }
}
