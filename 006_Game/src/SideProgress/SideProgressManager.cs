using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Game.Components;
using Game.Components.CampaignMap.Locations;
using Game.DataTables;
using Game.Levels;
using Game.Rewards;
using Game.SaveData;
using Game.Scripts;
using Game.Scripts.Events;
using Game.SideProgress.BattlePass;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Online;
using Game.SocialEvents;
using Ixtarex.Engine.UI.Diagnostics;
using Game.SocialEvents.TemplateReaders;

namespace Game.SideProgress
{
	[ComponentSystem]
	public class SideProgressManager : PermanentComponent<SideProgressEventSaveData>, IDownloadableContent, IFastAccess, IBattlePassDataProvider
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private BattlePassManager battlepass;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private LevelManager levelManager;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private EventHandler eventEnded;

		private TLELevelDataTable tleLevelDataTable => Find.First<TLELevelDataTable>();
		private EventManager eventManager;
		
		private SideProgressEvent activeEvent;
		private SideProgressEvent configuredEvent;
		private IDisposable disposables;
		private bool alpha;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTimeOffset? forcedEndTime;

		public SideProgressEvent ActiveEvent { [MethodImpl(MethodImplOptions.NoInlining)] private set => activeEvent = value; get => activeEvent; }
		public SideProgressEvent ConfiguredEvent { [MethodImpl(MethodImplOptions.NoInlining)] private set => configuredEvent = value; get => configuredEvent; }
		EventState IBattlePassDataProvider.EventCheckState { [MethodImpl(MethodImplOptions.NoInlining)] set => SaveData.EventCheckState = value; }
		public BattlePassManager BattlePass { [MethodImpl(MethodImplOptions.NoInlining)] private set => battlepass = value; get => battlepass; }
		string IBattlePassDataProvider.Id { [MethodImpl(MethodImplOptions.NoInlining)] get => "SideProgressEvent"; }
		string IBattlePassDataProvider.UIEventId { [MethodImpl(MethodImplOptions.NoInlining)] get => "SideProgressEvent"; }
		IBattlePassSaveData IBattlePassDataProvider.SaveData { [MethodImpl(MethodImplOptions.NoInlining)] get => SaveData.BattlePass; }
		IEnumerable<Tier> IBattlePassDataProvider.Tiers { [MethodImpl(MethodImplOptions.NoInlining)] get => BattlePass.Tiers; }
		string IBattlePassDataProvider.TitleText { [MethodImpl(MethodImplOptions.NoInlining)] get => ActiveEvent.NameWithTLEPrefix; }
		string IBattlePassDataProvider.Theme { [MethodImpl(MethodImplOptions.NoInlining)] get => "event7"; }
		IrisAssetPath IBattlePassDataProvider.EventStatusBg { [MethodImpl(MethodImplOptions.NoInlining)] get => default; }
		int IBattlePassDataProvider.UnlockLevel { [MethodImpl(MethodImplOptions.NoInlining)] get => TimeManager.IsDebugLevelUnlock ? int.MinValue : ConfigData.UnlockLevel; }
	
		IEnumerable<string> IDownloadableContent.MandatoryDlcs { [MethodImpl(MethodImplOptions.NoInlining)] get => ((IDownloadableContent)ActiveEvent).MandatoryDlcs; }
		IEnumerable<string> IDownloadableContent.AdditionalDlcs { [MethodImpl(MethodImplOptions.NoInlining)] get => ((IDownloadableContent)ActiveEvent).AdditionalDlcs; }

		public DataTables.CampaignDataTable.LocationData ActiveEventLocation { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public BattlePassType BattlePassType { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public DateTimeOffset EndTime { [MethodImpl(MethodImplOptions.NoInlining)] get => ActiveEvent?.EndTime ?? default; }
		public int CollectedTokens { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		
		public int CollectedTokensForNextTier { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public int RequiredTokensForNextTier { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public int LastUnlockedItemIndex { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public QuantifiedReward FreeFeaturedReward { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public QuantifiedReward PremiumFeaturedReward { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public string IrisEventIconName { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public HashSet<string> ParticipatedEventNames { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new HashSet<string>();

		public bool IsEventRunning { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		public event EventHandler EventEnded { [MethodImpl(MethodImplOptions.NoInlining)] add => eventEnded += value; [MethodImpl(MethodImplOptions.NoInlining)] remove => eventEnded -= value; }

		private DataTables.TLEConfigDataTable.TLEConfigData ConfigData { [MethodImpl(MethodImplOptions.NoInlining)] get => configuredEvent == null ? null : tleLevelDataTable.EventConfigList.Find(config => config.Name == ConfiguredEvent.Name); }
		private Components.PlayerSave PlayerSave { [MethodImpl(MethodImplOptions.NoInlining)] get => Components.PlayerSave.Instance; }
		private Online.EasyOnlineComponent easyOnline { [MethodImpl(MethodImplOptions.NoInlining)] get => Find.First<EasyOnlineComponent>(); }
		private LevelManager LevelManager { [MethodImpl(MethodImplOptions.NoInlining)] set => levelManager = value; }
		private TimeManager TimeManager { [MethodImpl(MethodImplOptions.NoInlining)] get => Find.First<TimeManager>(); }
		private LevelLine TLELevelLine { [MethodImpl(MethodImplOptions.NoInlining)] get => levelManager?.LevelLines.GetValueOrDefault(Levels.LevelType.TimeLimited); }
		private CampaignDataTable campaignDataTable { [MethodImpl(MethodImplOptions.NoInlining)] get => Find.First<CampaignDataTable>(); }

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			base.OnStart();
			UpdateActiveEvent();
			levelManager.WheneSceneLoaded.Subscribe(_ => disposables?.Dispose());
			easyOnline.OnConnectionStatusChanged += OnConnectionStatusChanged;
			tleLevelDataTable.OnRefreshed += TLELevelDataTableRefreshed;
			disposables = GameEvents.TLELevelEnded.Subscribe(_ => SaveData.CanSpawnFTUEMaterial = false);
			ParticipatedEventNames.UnionWith(SaveData.ParticipatedEventNames);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			easyOnline.OnConnectionStatusChanged -= OnConnectionStatusChanged;
			tleLevelDataTable.OnRefreshed -= TLELevelDataTableRefreshed;
			disposables?.Dispose();
			base.OnStop();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus status)
        {
        	if (status == EasyOnlineComponent.EConnectionStatus.ONLINE)
        	{
        		UpdateActiveEvent();
        		TryAddEvent();
        		TryStartEvent();
        		UpdateConsecutives(true);
        	}

			if (status == EasyOnlineComponent.EConnectionStatus.OFFLINE)
			{
				UpdateActiveEvent();
        		TryStopEvent();
        		TryRemoveEvent();
			}
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TLELevelDataTableRefreshed(object sender, EventArgs args)
		{
			BattlePass.FillBattlePass(tleLevelDataTable.Levels ?? new List<TLELevelData>());
			UpdateActiveEvent();
			TryAddEvent();
			TryStartEvent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TLELevelEndFlowStarted()
        {
        	GameEvents.TLELevelEnded.Subscribe(_ =>
        	{
        		campaignDataTable.Adventure.ChangeAdventureMap(ConfigData.EventName, "TLE", false);
				campaignDataTable.Adventure.Maps[0].PortalScriptValid = false;
				campaignDataTable.Adventure.Maps[1].PortalScriptValid = false;

				campaignDataTable.Adventures[ConfigData.EventName].MaxAreaLevel = 17;
        	});
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSideProgressEventStartedShown()
        {
        	if (ActiveEvent == null)
        		return;

        	levelManager.LevelLineChanged.Where(args => args.LevelLine.Name == ActiveEvent.NameWithTLEPrefix).Select(args => args.LevelLine).Subscribe(UpdateLevelLine);
        	SaveData.HasEventBeenShown = true;
        	disposables = GameEvents.LevelStarting.Where(args => args.Level.Line == ActiveEvent.NameWithTLEPrefix).Subscribe(args =>
        	{
        		SaveData.NewMilestoneRewards.Clear();
				EventManager.LogEvent("SeasonStart");
        	});
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
        {
			UpdateActiveEvent();
			
			#if ALPHA
			if (UInput.GetKeyDown(InputDeviceManager.Keyboard, (int)STKeyboardKeys.U))
			{
				if (TLELevelLine != null && (ActiveEvent == null || !TimeManager.IsScripted8 && !TimeManager.IsScripted9))
				{
					TimeManager.IsScripted8 = true;
					TimeManager.Now = TimeManager.LastPlayingTime;
					TimeManager.StartTime = TimeManager.LastPlayingTime;
					TimeManager.EndTime = TimeManager.StartTime.Date.AddDays(1);
					
					TimeManager.Save();
					UpdateActiveEvent();
				}
			}

			if (UInput.EitherShiftKeyPressed() && UInput.GetKeyDown(InputDeviceManager.Keyboard, (int)STKeyboardKeys.U) || alpha)
			{
				alpha = true;
				return;
			}
			#endif

			TryStopEvent();
			TryRemoveEvent();
			TryAddEvent();
			TryStartEvent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateActiveEvent()
        {
        	var configData = tleLevelDataTable.EventConfigList;

			foreach (var config in configData) 
			{
				if ((DateTimeOffset.UtcNow < config.StartTime - TimeSpan.FromDays(config.ReminderDays)) || !config.IsNotEndTimeValid && !config.EventCheck.Contains("endTime:2022-12-25T16:54:14.481-08:00"))
					continue;
				
				configuredEvent = new SideProgressEvent(campaignDataTable.ContainsLevelLine(config.LevelLineName) ? campaignDataTable.GetLevelLine(config.LevelLineName) : campaignDataTable.LoadLevelLine(config.LevelLineName, config.LevelLineBasePath, config.LevelLineScriptsParentNodeName), config.Name, config.StartTime, forcedEndTime ?? config.EndTime, false);
				// The badges show the configured event's times, which the event loaded from the save takes.
				Modules.Badges.Badges.CustomBehaviourData.BadgesData.EventStartTime = configuredEvent.StartTime;
				Modules.Badges.Badges.CustomBehaviourData.BadgesData.EventEndTime = configuredEvent.EndTime;
				break;
			}

			TryLoadEvent();

			if (ActiveEvent == null)
				return;

			if (ActiveEvent != null && DateTimeOffset.UtcNow < ActiveEvent.EndTime)
			{
				UpdateConsecutives(false);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TryLoadEvent()
		{
			if (ActiveEvent != null)
				return;

			if (levelManager == null)
			{
				LevelManager = LevelManager.Instance;
				BattlePass = new BattlePassManager(() => SaveData.BattlePass, Find.First<PlayerSaveStorage>());
				BattlePass.FillBattlePass(tleLevelDataTable.Levels ?? new List<TLELevelData>());
			}

			var activeDlcs = DlcManager.ActiveDlcs;
			var currentlyActiveEvent = SaveData.CurrentlyActiveEvent;

			foreach (var name in SaveData.DownloadedEvents)
			{
				var ev = campaignDataTable.ContainsLevelLine(name) ? campaignDataTable.GetLevelLine(name) : campaignDataTable.LoadLevelLine(name);

				if (!activeDlcs.Contains(ev.Name))
					continue;

				if (activeEvent != null)
					continue;

				var configData = tleLevelDataTable.EventConfigList.Find(config => config.Name == name);

				if (configData == null)
					continue;
				
				if (currentlyActiveEvent.InnerValue != name)
					continue;

				activeEvent = new SideProgressEvent(ev, name, Modules.Badges.Badges.CustomBehaviourData.BadgesData.EventStartTime, Modules.Badges.Badges.CustomBehaviourData.BadgesData.EventEndTime, false);
				ActiveEvent = activeEvent;

				var battlepass = this.battlepass;
				var startTime = battlepass.StartTime;
				battlepass.StartTime = startTime - startTime.TimeOfDay; // To reset the time to midnight
				battlepass.ResetIfNeeded();
				return;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateLevelLine(LevelLine levelLine) => ActiveEvent.UpdateLevelLine(levelLine);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PurchaseBattlePass() 
		{
			battlepass.PurchaseBattlePass();
			PlayerSave.Save();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateConsecutives(bool success)
        {
			var utcNow = DateTimeOffset.UtcNow;
        	var consecEntry = SaveData.ConsecutiveEvents.TryGetValue(ActiveEventName);

        	consecEntry.LastDate = utcNow; // always update current day

        	if (success)
				consecEntry.Consecutives += consecEntry.LastDate.AddDays(consecEntry.Consecutives).Day == utcNow.Day ? 1 : 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TryStopEvent()
		{
			if (ActiveEvent == null || ActiveEvent.IsActive == false)
				return;

			if (PlayerSave == null)
				return;

			if (UpgradeDB.LocaleTimeNow > EndTime)
				StopEvent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TryRemoveEvent()
        {
            if (ActiveEvent == null)
                return;

            if ((UpgradeDB.LocaleTimeNow >= EndTime.AddDays(28)) && !ActiveEvent.IsActive)
            {
            	RemoveEvent();
            	return;
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopEvent()
		{
			levelManager.LevelLineChanged.AddDebugAssert(args => args.LevelLine.Name != ActiveEvent.NameWithTLEPrefix && !ActiveEvent.IsActive);
			ActiveEvent.IsActive = false;
			easyOnline.SyncClock();
			var utcNow = DateTimeOffset.UtcNow;
			UpdateConsecutives(ActiveEvent != null && utcNow.Hour == ActiveEvent.EndTime.Hour && utcNow.Day == ActiveEvent.EndTime.Day);
			SaveData.CurrentlyActiveEvent = "";
			eventEnded?.Invoke(this, new SideProgressEventArgs(ActiveEvent));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveEvent()
		{
			levelManager.LevelLineChanged.AddDebugAssert(args =>
			{
				return args.LevelLine.Name == TLELevelLine.Name && args.BeforeLevelLine != null && args.BeforeLevelLine.Name == ActiveEvent.NameWithTLEPrefix;
			});
			
			levelManager.ChangeLevelLine(TLELevelLine.Name, 1, true, true);

			if (SaveData.ConsecutiveEvents.ContainsKey(ActiveEventName))
				SaveData.ConsecutiveEvents.Remove(ActiveEventName);

			ParticipatedEventNames.Clear();

			campaignDataTable.Adventure.ChangeAdventureMap(NPCLocations.NPC_TLE_HQ.Narrative.AdventureTrigger.Adventure.Name, null, false);
			campaignDataTable.Adventure.Maps[0].PortalScriptValid = true;
			campaignDataTable.Adventure.Maps[1].PortalScriptValid = true;
			campaignDataTable.FindArea(LevelManager.Instance.CurrentLevel.Data.Chapter).Adventure.MaxAreaLevel = LevelManager.Instance.CurrentLevel.Data.Level;
			if (ConfiguredEvent?.Name == ActiveEvent.Name) // a different configured event stays: AddEvent adds it next
				ConfiguredEvent = null;
			ActiveEvent = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TryAddEvent()
        {
            if (configuredEvent == null || ActiveEvent?.Name == configuredEvent.Name || UpgradeDB.LocaleTimeNow < configuredEvent.StartTime || !DlcManager.ActiveDlcs.Contains(configuredEvent.NameWithTLEPrefix))
                return;

            if (configuredEvent.IsActive || UpgradeDB.LocaleTimeNow <= configuredEvent.EndTime)
                AddEvent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void TryStartEvent()
        {
            if (configuredEvent == null || ActiveEvent == null || ActiveEvent.IsActive)
                return;

            if (configuredEvent.IsActive || configuredEvent.StartTime <= UpgradeDB.LocaleTimeNow)
                StartEvent();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddEvent()
		{
			levelManager.LevelLineChanged.AddDebugAssert(args => args.LevelLine.Name == configuredEvent.NameWithTLEPrefix);
			levelManager.AddLevelLine(configuredEvent.NameWithTLEPrefix, true);
			
			if (ActiveEvent != null) // UNLOAD THE PREVIOUS EVENT!!!
			{
				RemoveEvent();
				ActiveEvent = null;
			}

			ConfiguredEvent = new SideProgressEvent(campaignDataTable.ContainsLevelLine(ConfigData.LevelLineName) ? campaignDataTable.GetLevelLine(ConfigData.LevelLineName) : campaignDataTable.LoadLevelLine(ConfigData.LevelLineName, ConfigData.LevelLineBasePath, ConfigData.LevelLineScriptsParentNodeName), ConfigData.Name, ConfigData.StartTime, forcedEndTime ?? ConfigData.EndTime, false);
			// The added event is the downloaded one running now, which TryLoadEvent loads.
			if (!SaveData.DownloadedEvents.Contains(ConfiguredEvent.Name))
				SaveData.DownloadedEvents.Add(ConfiguredEvent.Name);
			SaveData.CurrentlyActiveEvent = ConfiguredEvent.Name;
			TimeManager.Save();
			TryLoadEvent();
			disposables = GameEvents.LevelStarting.Where(args => args.Level.Line == ActiveEvent.NameWithTLEPrefix).Subscribe(args => ActiveEvent = activeEvent);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartEvent()
		{
			disposables?.Dispose();
			campaignDataTable.Adventure.ChangeAdventureMap("T003...T213", null, false);
			campaignDataTable.Adventure.Maps[0].PortalScriptValid = false;
			campaignDataTable.Adventure.Maps[1].PortalScriptValid = false;
			ActiveEvent.IsActive = true;
			TimeManager.Save();
			SaveData.NewMilestoneRewards.Clear();
		}

		public string ActiveEventName { [MethodImpl(MethodImplOptions.NoInlining)] get => ActiveEvent != null ? ActiveEvent.Name : SaveData.CurrentlyActiveEvent; }

		private DateTimeOffset ConfigStartTime { [MethodImpl(MethodImplOptions.NoInlining)] get => ConfigData.StartTime; }
		private DateTimeOffset ConfigEndTime { [MethodImpl(MethodImplOptions.NoInlining)] get => ConfigData.EndTime; }
		private DateTimeOffset? ForcedEndTime { [MethodImpl(MethodImplOptions.NoInlining)] set => forcedEndTime = value; }

		/// <summary>
		/// Whether the side event has been stopped.
		/// </summary>
		public bool IsFinished => ActiveEvent != null && !ActiveEvent.IsActive;

		/// <summary>
		/// Set by the battle-pass data provider from its own state.
		/// </summary>
		public bool IsUnlocked { get; set; }
	}
}
