/*
 * Shows a status popup for a social event or a battle pass rush in one of three states: start,
 * completed or ended. Each constructor copies its source's display values into an EventStatusData
 * record, and InitState then fills the texts, image frame and extra-life badge for the chosen
 * state. On stage add, the menu awaits MainMenuActivator.Init, which is given the per-frame timer
 * handler, and only then attaches the button listeners; stage removal detaches them. Close can
 * trigger the event intro or a battle pass menu reopen. Check closes the status and requests the
 * event details screen.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using Deltatime = Ixtarex.Engine.DT.Deltatime;
using Game;
using System;
using Game.Leaderboard;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using Game.Localization;
using Game.SocialEvents;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Display;
using Game.DataTables;
using Game.Utils;
using Game.SocialEvents.Rewarding;
using Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent;
using Game.SideProgress.BattlePass;
using UserInterface.Components;
using Game.Scripts.Events;
using Game.SocialEvents.TemplateReaders;

namespace UserInterface.Screens
{
    public partial class EventStatus : UIMenu
    {
        #region Properties

        public TemplateBg bg;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textTitle;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textTop;
        public Ixtarex.Engine.UI.Flash.Text.Textfield textBottom;
        public UIButton btnCheck;
        public UIButton btnClose;
        public UIButton btnCloseOFT;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip image;
        public Ixtarex.Engine.UI.Flash.Display.MovieClip extraLife;
        public MovieClips.UITimer timer;
        public MovieClips.BattlePassButton btnBattlePass;

        /// <summary>
        /// The state chosen at construction. StartShowAnimation uses it to rebuild the same layout,
        /// and the close and check handlers use it to single out a start popup.
        /// </summary>
        private EventStatusStates initState;
        /// <summary>
        /// Display values copied from whichever source the constructor got; every Init*State method
        /// reads from here rather than from the source object.
        /// </summary>
        private EventStatusData eventData;
        private CancellationTokenSource cts;
        /// <summary>
        /// Null when the screen is built from BattlePassDataProvider; the frame, check, close and
        /// removal handlers treat that null as the battle pass case.
        /// </summary>
        private SocialEvent socialEvent;
        #endregion
        #region Methods

        /// <summary>
        /// InitEventData has to run before InitState, because the state setup reads eventData for
        /// names, end time and reward.
        /// </summary>
        public EventStatus(SocialEvent socialEvent, EventStatusStates state)
        {
            InitEventData(socialEvent);
            InitState(state);
            btnBattlePass.Visible = false;
        }

        /// <summary>
        /// socialEvent stays null on this path, so every later handler takes its battle pass
        /// branch.
        /// </summary>
        public EventStatus(BattlePassDataProvider battlePassDataProvider, EventStatusStates state)
        {
            InitEventData(battlePassDataProvider);
            InitState(state);
            btnBattlePass.Visible = false;
        }

        /// <summary>
        /// Copies theme, character, end time, background and reward from the social event. The name
        /// depends on whole days left, taken modulo 365. For example, 0 or 1 day left, or a
        /// negative count once the end has passed, gives the event's screen name. 3 days gives the
        /// generic start string, and 366 days wraps to 1 and gives the screen name again.
        /// </summary>
        private void InitEventData(Game.SocialEvents.SocialEvent socialEvent)
        {
            this.socialEvent = socialEvent;
            Deltatime fromNow = socialEvent.SocialDates.EndTime.Subtract(GameTime.Now);

            eventData = new EventStatusData();
            eventData.Theme              = socialEvent.Asset.Theme;
            eventData.CharacterId        = socialEvent.Asset.CharacterId;
            eventData.EventEndTime       = socialEvent.SocialDates.EndTime;
            eventData.EventStatusBg      = socialEvent.Asset.EventStatusBg;

            float eventDays              = fromNow.Days % 365;
            if (eventDays <= 1)
            {
                eventData.Name               = this.socialEvent.GetScreenName();
            }
            else
            {
                eventData.Name               = Localization.Get("UI_EVENT_STATUS_EVENT_START");
            }
            
            eventData.ScoreIndicatorTag  = socialEvent.Asset.ScoreIndicatorTag;
            eventData.LocalizationId     = socialEvent.GetEventLocalizationId();
            // The reward is rounded once here through CaptainPlanetProxy.RoundValue and stored as
            // an int; the state methods round it again before comparing with zero.
            eventData.PassiveLifeReward = CaptainPlanetProxy.RoundValue(socialEvent.Data.PassiveLifeReward.Value);
        }

        /// <summary>
        /// Battle pass variant: the end time comes from ProgressionRushUsageAvailabilityEndTime,
        /// there is no score indicator tag, and the passive life reward is set to 0.
        /// </summary>
        private void InitEventData(BattlePassDataProvider battlePassData)
        {
            Deltatime fromNow = battlePassData.ProgressionRushUsageAvailabilityEndTime.Subtract(GameTime.Now);

            eventData = new EventStatusData();
            eventData.Theme = battlePassData.Asset.Theme;
            eventData.CharacterId = battlePassData.Asset.CharacterId;
            eventData.EventEndTime = battlePassData.ProgressionRushUsageAvailabilityEndTime;
            eventData.EventStatusBg = battlePassData.Asset.Background;

            // Same day rule as the social event path: one day or less left picks the battle pass
            // title key, and more days picks the generic start key.
            float eventDays = fromNow.Days % 365;
            if (eventDays <= 1)
            {
                eventData.Name = Localization.Get("UI_SEASON_OF_THE_TWINS_TITLE");
            }
            else
            {
                eventData.Name = Localization.Get("UI_EVENT_STATUS_EVENT_START");
            }

            eventData.ScoreIndicatorTag = null;
            eventData.LocalizationId = EventLocalizationId.BattlePassProgress;
            eventData.PassiveLifeReward = 0;
        }

        /// <summary>
        /// OnAddedToStageAsync is started but not awaited, so this override returns before the
        /// button listeners exist.
        /// </summary>
        protected override void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);
            OnAddedToStageAsync();
        }

        /// <summary>
        /// Listeners are attached only after MainMenuActivator.Init completes, so taps before then
        /// reach no handler. The extra-life badge the constructor's InitState may have shown is
        /// hidden here, and only a later InitState call shows it again.
        /// </summary>
        private async void OnAddedToStageAsync()
        {
            await MainMenuActivator.Init(EventStatus_EnterFrame);
            extraLife.Visible = false;
            // Both close buttons share one handler, so they behave the same.
            btnClose.AddEventListener(TouchEvent.TouchTap, BtnClose_TouchTap);
            btnCheck.AddEventListener(TouchEvent.TouchTap, BtnCheck_TouchTap);
            btnCloseOFT.AddEventListener(TouchEvent.TouchTap, BtnClose_TouchTap);
        }

        /// <summary>
        /// Shows or hides the menu and its main controls together; the battle pass button is hidden
        /// whatever the argument is.
        /// </summary>
        private void SetItemVisible(bool visible)
        {
            Visible = visible;
            btnCheck.Visible = visible;
            btnClose.Visible = visible;
            timer.Visible = visible;
            btnBattlePass.Visible = false;
        }

        /// <summary>
        /// Records the state first, so StartShowAnimation and the tap handlers see it, then builds
        /// the matching layout; each of the three enum values has a case.
        /// </summary>
        public void InitState(EventStatusStates state)
        {
            initState = state;

            switch (state)
            {
                case EventStatusStates.Start:
                    {
                        InitStartState();
                        break;
                    }
                case EventStatusStates.Completed:
                    {
                        InitCompletedState();
                        break;
                    }
                case EventStatusStates.Ended:
                    {
                        InitEndedState();
                        break;
                    }
            }
        }

        /// <summary>
        /// Start layout: image frame 1, stop then start audio cues, the character tagged
        /// "metaball", and texts built from the event name and end time. The badge shows only when
        /// the rounded reward is above 0; a reward of 2 shows the common "get X lives" message with
        /// 2, scaled to 75%.
        /// </summary>
        private void InitStartState()
        {
            // image is optional. When present, the event image is refreshed before the frame is
            // picked.
            if (image != null)
            {
                UpdateSocialEventImage();
                image.GotoAndStop(1);
            }
            GameAudioProxy.Action("StopSocialStatus");
            GameAudioProxy.Action("SFX_SocialEventStart");
            InitCharacterByTag(eventData.CharacterId, "metaball");

            textTop.text = Localization.GetWithParams("UI_EVENT_STATUS_START", new List<Tuple<string, string>>() { Tuple.Create("event_title", eventData.Name) });
            textTitle.text = Localization.GetWithParams("UI_EVENT_STATUS_START_TITLE", new List<Tuple<string, string>>() { Tuple.Create("event_title", eventData.Name) });
            // The bottom text carries the end time made readable by
            // CommonGenericMethod.TextifyDatetime, passed as the "time" parameter.
            string text = Localization.GetWithParams("UI_EVENT_STATUS_START_BACKUP_TEXT", new List<Tuple<string, string>>() { Tuple.Create("time", CommonGenericMethod.TextifyDatetime(this.eventData.EventEndTime, false)) });
            textBottom.text = text;

            if (CaptainPlanetProxy.RoundValue(eventData.PassiveLifeReward) > 0)
            {
                extraLife.GotoAndStop("RECEIVE_LIFE");
                extraLife.FindObject("textReceiveLifePassive").GetChildAt(0).text = string.Format(LocalizationMgr.GetLocalization(LocalizationTable.UI_COMMON, LocalizationTable.UI_COMMON_MSG_GET_X_LIVES), CaptainPlanetProxy.RoundValue(eventData.PassiveLifeReward));
                extraLife.Scale3D = 0.75f * Vector3.One;
                extraLife.Visible = true;
            }
        }

        /// <summary>
        /// Completed layout: image frame 2, the common "completed" title, the event name on top,
        /// and the end description with the name filled in as event_title.
        /// </summary>
        private void InitCompletedState()
        {
            if (image != null)
            {
                UpdateSocialEventImage();
                image.GotoAndStop(2);
            }

            textTitle.text = LocalizationMgr.GetLocalization(LocalizationTable.UI_COMMON, LocalizationTable.UI_COMMON_COMPLETED);
            textTop.text = eventData.Name;
            string descriptionText = LocalizationParametrized.GetTextWithParameters(
                "UI_EVENT_STATUS_END_DESCRIPTION",
                new Tuple<string, string>("event_title", eventData.Name));
            textBottom.text = descriptionText;
            if (CaptainPlanetProxy.RoundValue(eventData.PassiveLifeReward) > 0)
            {
                extraLife.GotoAndStop("RECEIVE_LIFE");
                extraLife.FindObject("textReceiveLifePassive").GetChildAt(0).text = string.Format(LocalizationMgr.GetLocalization(LocalizationTable.UI_COMMON, LocalizationTable.UI_COMMON_MSG_GET_X_LIVES), CaptainPlanetProxy.RoundValue(eventData.PassiveLifeReward));
                extraLife.Scale3D = 0.75f * Vector3.One;
                extraLife.Visible = true;
            }

            extraLife.Visible = false;
        }

        /// <summary>
        /// Ended uses the same frame, texts and badge handling as the completed layout.
        /// </summary>
        private void InitEndedState()
        {
            if (image != null)
            {
                UpdateSocialEventImage();
                image.GotoAndStop(2);
            }

            textTitle.text = LocalizationMgr.GetLocalization(LocalizationTable.UI_COMMON, LocalizationTable.UI_COMMON_COMPLETED);
            textTop.text = eventData.Name;
            string descriptionText = LocalizationParametrized.GetTextWithParameters(
                "UI_EVENT_STATUS_END_DESCRIPTION",
                new Tuple<string, string>("event_title", eventData.Name));
            textBottom.text = descriptionText;
            if (CaptainPlanetProxy.RoundValue(eventData.PassiveLifeReward) > 0)
            {
                extraLife.GotoAndStop("RECEIVE_LIFE");
                extraLife.FindObject("textReceiveLifePassive").GetChildAt(0).text = string.Format(LocalizationMgr.GetLocalization(LocalizationTable.UI_COMMON, LocalizationTable.UI_COMMON_MSG_GET_X_LIVES), CaptainPlanetProxy.RoundValue(eventData.PassiveLifeReward));
                extraLife.Scale3D = 0.75f * Vector3.One;
                extraLife.Visible = true;
            }

            extraLife.Visible = false;
        }

        private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            StartHideAnimation();
        }

        /// <summary>
        /// Shows the menu, stops the UI loop audio, then rebuilds the layout. A non-battle-pass
        /// social event of Collection or SagaMapCollection kind always gets the start layout,
        /// whatever initState holds; every other case replays the saved initState, which also
        /// replays that state's audio cues.
        /// </summary>
        private void StartShowAnimation()
        {
            SetItemVisible(true);
            GameAudioProxy.Action("StopUILoop");
            if (socialEvent != null && socialEvent.Asset.IsBattlePass == false)
            {
                if(socialEvent.GetEventLocalizationId() == EventLocalizationId.Collection)
                {
                    if(image != null)
                        image.GotoAndStop(1);
                    InitStartState();
                }
                else if(socialEvent.GetEventLocalizationId() == EventLocalizationId.SagaMapCollection)
                {
                    if(image != null)
                        image.GotoAndStop(1);
                    InitStartState();
                }
                else
                {
                    InitState(initState);
                }
            }
            else
            {
                InitState(initState);
            }
        }

        /// <summary>
        /// Only a start popup announces the event intro, and socialEvent may be null there on the
        /// battle pass path. If the battle pass rush is available, its menu reopen is requested.
        /// The activator is uninitialised last in every case.
        /// </summary>
        private void StartHideAnimation()
        {
            GameAudioProxy.Action("StopLoopSocialStatus");
            if (initState == EventStatusStates.Start)
            {
                EventManager.OnDisplayEventIntro(socialEvent);
            }
            // A missing MainMenuProxy instance or battle pass counts as no rush available.
            var battlePass = MainMenuProxy.Instance?.BattlePass;
            var isBattlePassRushAvailable = battlePass != null && battlePass.IsProgressionRushAvailable;
            if (isBattlePassRushAvailable)
            {
                EventManager.OnReopenBattlePassMenuFromEventBanner();
            }
            MainMenuActivator.UnInit(UI_MenuStatsFullScreen.Categories.None);
        }

        /// <summary>
        /// On the battle pass path, or with no event, this only sets timer visibility from
        /// CaptainPlanetProxy.IsActiveFestival. Otherwise it points the timer at the event's end:
        /// TenLevelChallengeEvent and MonsterMashEvent supply UtcEndTime, and all other events
        /// supply SocialDates.EndTime.
        /// </summary>
        private void EventStatus_EnterFrame(object sender, EventArgs e)
        {
            if (socialEvent == null || socialEvent.Asset.IsBattlePass)
            {
                timer.m_Visible = CaptainPlanetProxy.IsActiveFestival();
                return;
            }
            if (socialEvent is TenLevelChallengeEvent)
            {
                TenLevelChallengeEvent challengeEvent = socialEvent as TenLevelChallengeEvent;
                timer.Value = challengeEvent.UtcEndTime;
            }
            else if (socialEvent is MonsterMashEvent)
            {
                MonsterMashEvent mashEvent = socialEvent as MonsterMashEvent;
                timer.Value = mashEvent.UtcEndTime;
            }
            else
            {
                timer.Value = socialEvent.SocialDates.EndTime;
            }
        }

        /// <summary>
        /// The check button is disabled first, so a second tap cannot start another close while the
        /// awaits run.
        /// </summary>
        private async void BtnCheck_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            btnCheck.MouseEnabled = false;
            GameAudioProxy.Action("StopLoopSocialStatus");
            // Uses the stored end time, so the day count works for both constructors.
            Deltatime fromNow = eventData.EventEndTime.Subtract(GameTime.Now);
            string analyticsParam = "Check_from_NO_EVENT";
            string analyticsSubParam = "Check_from_NO_EVENT";
            var battlePass = MainMenuProxy.Instance?.BattlePass;
            var isBattlePassRushAvailable = battlePass != null && battlePass.IsProgressionRushAvailable;
            // Order of checks: a start popup with no social event uses CloseStatus when under one
            // day is left (Days 0 gives the OFT tags) and CloseStatusSilent otherwise, even if the
            // rush is available. Then an event-of-the-day event, then an available rush, both with
            // CloseStatus. Anything else closes silently and keeps the NO_EVENT tags.
            if (initState == EventStatusStates.Start && socialEvent == null)
            {
                if (fromNow.Days < 1)
                {
                    analyticsParam = "Check_from_OFT";
                    analyticsSubParam = "Check_from_OFT";
                    await CaptainPlanetProxy.CloseStatus();
                }
                else
                {
                    await CaptainPlanetProxy.CloseStatusSilent();
                }
            }
            else if (socialEvent != null && (socialEvent.EventState == SocialEventState.EventOfTheDay || socialEvent.EventState == SocialEventState.EventOfTheDayExpiring))
            {
                analyticsParam = "Check_from_OFT";
                analyticsSubParam = "Check_from_OFT";
                await CaptainPlanetProxy.CloseStatus();
            }
            else if(isBattlePassRushAvailable)
            {
                analyticsParam = "Check_from_OFT";
                analyticsSubParam = "Check_from_OFT";
                await CaptainPlanetProxy.CloseStatus();
            }
            else
            {
                await CaptainPlanetProxy.CloseStatusSilent();
            }
            // Runs only after the chosen close call finishes; socialEvent is passed as is and is
            // null on the battle pass path.
            EventManager.OnRequestOpenEventDetails(socialEvent);
            CIS_Captain.CIS_Captain.Instance.OnMenuVisited(1006, "Event Status Screen", analyticsParam, analyticsSubParam);
        }

        /// <summary>
        /// Detaches the three listeners that OnAddedToStageAsync attached. With no social event, or
        /// an event-of-the-day event, it also hides the event of the day popup when one exists,
        /// before the activator's removal handling.
        /// </summary>
        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);
            btnClose.RemoveEventListener(TouchEvent.TouchTap, BtnClose_TouchTap);
            btnCheck.RemoveEventListener(TouchEvent.TouchTap, BtnCheck_TouchTap);
            btnCloseOFT.RemoveEventListener(TouchEvent.TouchTap, BtnClose_TouchTap);
            if (socialEvent == null || socialEvent.EventState == SocialEventState.EventOfTheDay)
            {
                MainMenu.EventOftheDayPopup?.HideMenu();
            }

            MainMenuActivator.SimpleHandleOnRemovedComponents();
        }

        /// <summary>
        /// Returns btnClose as the back-key target.
        /// </summary>
        public override InteractiveObject BackKeyHandler
        {
            get
            {
                return btnClose;
            }
        }

        #endregion
    }
    public partial class EventStatus
    {
        #region Classes

        /// <summary>
        /// Flat record filled by the two InitEventData overloads and read by the state layouts and
        /// the check handler.
        /// </summary>
        protected class EventStatusData
        {
            #region Properties

            public string Name { set; get; }
            public EventLocalizationId LocalizationId { set; get; }
            public string Theme { set; get; }
            public bool IsBattlePass { set; get; }
            public string CharacterId { set; get; }
            public string ScoreIndicatorTag { set; get; }
            public bool IsBattlePassPurchased { set; get;}
            public DateTimeOffset EventEndTime { set; get; }
            public IrisAssetPath EventStatusBg { set; get; }
            public int PassiveLifeReward { set; get; }
            #endregion
        }

        /// <summary>
        /// Kind of event behind the popup; Collection and SagaMapCollection force the start layout
        /// in StartShowAnimation, and BattlePassProgress marks the battle pass source.
        /// </summary>
        public enum EventLocalizationId
        {
            BattlePassProgress,
            Leaderboard,
            SagaMapCollection,
            Collection,
            TenLevelChallenge
        }

        /// <summary>
        /// Chooses the layout built by InitState.
        /// </summary>
        public enum EventStatusStates
        {
            Start,
            Completed,
            Ended
        }

        #endregion
    }

    public partial class EventStatus : Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Built on first use. It maps a token and level pair to a case number for SetFastValue.
        /// </summary>
        static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The map has one entry, which runs OnAddedToStage with default arguments. Any other token
        /// and level pair makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (__FastAccessMap == null) {
                __FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>
                {
                    { new Ixtarex.Aspects.FastTokenKey(-904260214, 1), 0 },
                };
            }
            switch (__FastAccessMap[new Ixtarex.Aspects.FastTokenKey(token,level)]) {
                case 0:
                    OnAddedToStage(default(object), default(System.EventArgs));
                    return ;
            }
        }
    }
}
