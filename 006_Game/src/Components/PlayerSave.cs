using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Game.Boosters;
using Game.SaveData;
using Game.Tracking;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Newtonsoft.Json.Linq;
using GameUtils = SpaceShooter.GameUtils;

namespace Game.Components
{
	[Component("Components/PlayerSave")]
	public class PlayerSave : PermanentComponent<PlayerSaveData>
	{
		/// <summary>
		/// The player's save as the running world holds it; null when the world has none.
		/// </summary>
		public static PlayerSave Instance => Find.First<PlayerSave>();

		CaptainPlanet captainPlanet => CaptainPlanet.Instance;

		GameTrackingComponent analytics => Find.First<GameTrackingComponent>();

		readonly TaskManager taskManager = new TaskManager();

		/// <summary>
		/// The shared helpers the first-try flags read.
		/// </summary>
		static class singletons
		{
			public static readonly MainLevelsDataManager MainLevelsDataManager = new MainLevelsDataManager();
		}

		/// <summary>
		/// Writes the save to its file now.
		/// </summary>
		public void Save() => persistence.MarkAsDirty(SerializedName, true);

		/// <summary>
		/// The save as the JSON document the server sends and keeps: a save read from the server
		/// keeps the document it came as; the running save gives its data.
		/// </summary>
		JObject document;

		JObject Document => document ?? JObject.FromObject(PermanentData);

		/// <summary>
		/// The save a JSON text holds, as the server sends it.
		/// </summary>
		public static PlayerSave Parse(string json) => FromDocument(JObject.Parse(json));

		/// <summary>
		/// The save a stream holds as JSON text; an empty stream gives an empty save (Size 0).
		/// </summary>
		public static PlayerSave Read(Stream stream)
		{
			string json;
			using (var reader = new StreamReader(stream, Encoding.UTF8))
				json = reader.ReadToEnd();
			return FromDocument(string.IsNullOrWhiteSpace(json) ? new JObject() : JObject.Parse(json));
		}

		/// <summary>
		/// The save of a document, outside the world: not started, so the world's storage keeps
		/// the running save.
		/// </summary>
		static PlayerSave FromDocument(JObject document)
		{
			var save = new PlayerSave();
			save.document = document;
			save.PermanentData = document.ToObject<PlayerSaveData>();
			return save;
		}

		/// <summary>
		/// The number of values the save's document holds.
		/// </summary>
		public int Size => Document.Count;

		public bool Contains(string key) => Document.ContainsKey(key);

		/// <summary>
		/// Writes the save's document to the file of the save location at path; an empty path
		/// writes the save to its own storage now.
		/// </summary>
		public void WriteToPath(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				Save();
				return;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(Document.ToString());
			using (var stream = new TalrolinStream(path, TalrolinStream_private.LocationType.Save, TalrolinStream_private.OpenMode.Write))
				stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Whether the running save's storage holds its latest data ("saved") or the data changed
		/// since it was written ("changed"); "none" when the world has no save.
		/// </summary>
		public static string State => Instance == null ? "none" : Instance.persistence?.IsBackedUp == false ? "changed" : "saved";

		/// <summary>
		/// Writes the running save to its storage now.
		/// </summary>
		public static void WriteCurrentToFile() => Instance?.WriteToPath("");

		/// <summary>
		/// The parts of the player's progress that are components of their own, as the running world
		/// holds them.
		/// </summary>
		public Progression Progression => Find.First<Progression>();

		public Game.Online.Inbox Inbox => Find.First<Game.Online.Inbox>();

		public TenDailyChallengeSave TenDailyChallengeSave => Find.First<TenDailyChallengeSave>();

		public PlayerSaveData.TLESaveData TLESave => SaveData.TLESave ??= new PlayerSaveData.TLESaveData();

		public PlayerSaveData.LevelChallengeSaveData LevelChallengeSave => SaveData.LevelChallengeSave ??= new PlayerSaveData.LevelChallengeSaveData();

		/// <summary>
		/// The player's stock of the pre-level boosters, as the inventory holds it.
		/// </summary>
		public int Bombs => Api.Inventories.GetInventoryValue(new BoosterBomb());

		public int Rockets => Api.Inventories.GetInventoryValue(new BoosterRocket());

		public int Discoballs => Api.Inventories.GetInventoryValue(new BoosterDiscoBall());

		[TemplateIgnore(true)]
		public int ContentLevel => SaveData.ContentLevel;

		[TemplateIgnore(true)]
		public int MaxLevelSeen => SaveData.MaxLevelSeen;

		[TemplateIgnore(true)]
		public bool UseSoftCurrencies => SaveData.UseSoftCurrencies;

		[TemplateIgnore(true)]
		public int CompletedEmptyEvents { get => SaveData.CompletedEmptyEvents; set => SaveData.CompletedEmptyEvents = value; }

		[TemplateIgnore(true)]
		public uint SubscriptionMask { get => SaveData.SubscriptionMask; set => SaveData.SubscriptionMask = value; }

		[TemplateIgnore(true)]
		public int ConnectionErrorCounter => SaveData.ConnectionErrorCounter;

		[TemplateIgnore(true)]
		public int GooglePlayGamesImportantPopupVersionShown { get => SaveData.GooglePlayGamesImportantPopupVersionShown; set => SaveData.GooglePlayGamesImportantPopupVersionShown = value; }

		[TemplateIgnore(true)]
		public DateTime? FirstLoadRequestUtc { get => SaveData.FirstLoadRequestUtc; set => SaveData.FirstLoadRequestUtc = value; }

		[TemplateIgnore(true)]
		public DateTime? LastConnectionAttemptUtc { get => SaveData.LastConnectionAttemptUtc; set => SaveData.LastConnectionAttemptUtc = value; }

		[TemplateIgnore(true)]
		public DateTime? LastSuccessfulConnectionUtc { get => SaveData.LastSuccessfulConnectionUtc; set => SaveData.LastSuccessfulConnectionUtc = value; }

		event Action<bool> consecutiveChanged;
		public event Action<bool> ConsecutiveChanged
		{
			add
			{
				if (value != null && consecutiveChanged?.GetInvocationList().Contains(value) != true)
				{
					consecutiveChanged += value;
				}
			}
			remove => consecutiveChanged -= value;
		}

		public bool IsTimeTokenDirty { get; private set; }

		[TemplateIgnore(true)]
		public long TimeToken
		{
			set
			{
				// Dirty only when the new value differs from the stored one.
				IsTimeTokenDirty = value != SaveData.TimeToken;
				SaveData.TimeToken = value;
			}
		}

		[TemplateIgnore(true)]
		public int MainLevelsCompleted
		{
			get => LevelsCompleted;
			// This value never decreases: with 10 stored, setting 8 keeps 10.
			set => LevelsCompleted = Math.Max(value, LevelsCompleted);
		}

		/// <summary>
		/// The main levels the save counts as completed; setting it may lower the count.
		/// </summary>
		[TemplateIgnore(true)]
		public int LevelsCompleted
		{
			get => SaveData.LevelsCompleted.TryGetValue(Game.Levels.LevelType.Main, out var completed) ? (int)completed : 0;
			set => SaveData.LevelsCompleted[Game.Levels.LevelType.Main] = value;
		}

		public bool IsDataCollectionAgree
		{
			set
			{
				(SaveData.DataCollection ??= new PlayerSaveData.DataCollectionSetting()).IsDataCollectionEnabled = value;
				// Any answer marks the disclaimer as seen. Declining also resets analytics.
				SaveData.DataCollection.IsDataCollectionPopupShown = true;
				RegisterUpdateDataCollection();

				if(!value)
				{
					analytics.CaptainPlanetReset();
				}
			}
		}

		public HashSet<string> PendingTransactions => SaveData.PendingTransactions;

		public List<BoosterType> PreLevelBoosters { get; set; }

		public bool IsFirstTryOnCurrentMainLevel { get; private set; }

		public bool IsFirstTryOnPreviousMainLevel { get; private set; }

		public void UpdateClientId()
		{
			if(captainPlanet.SavedClientId == SaveData.ClientId)
			{
				return;
			}

			SaveData.ClientId = captainPlanet.SavedClientId;
			persistence.MarkAsDirty(SerializedName, true);
		}

		public bool RateGamePopupAccepted
		{
			set => (SaveData.RateGame ??= new PlayerSaveData.RateGameData()).RateGamePopupAccepted = value;
		}

		public bool GoogleDisclaimerAccepted
		{
			set => SaveData.GoogleDisclaimerAccepted = value;
		}

		public void UpdateFirstTryOnCurrentMainLevel()
		{
			var completed = singletons.MainLevelsDataManager.GetLevelByIndex(MainLevelsCompleted + 1).CompletanceCounter;
			// The previous flag keeps the last result. Tasks refresh only when the flag changes.
			IsFirstTryOnPreviousMainLevel = IsFirstTryOnCurrentMainLevel;
			IsFirstTryOnCurrentMainLevel = completed.Level <= GameSettings.data.NumberOfTriesConsiderNewPlayer;

			if (IsFirstTryOnCurrentMainLevel != IsFirstTryOnPreviousMainLevel)
			{
				taskManager.Refresh();
			}
		}

		public override void OnAfterDeserialize()
		{
			if (SaveData.ClientId != captainPlanet.SavedClientId)
			{
				SaveData.ClientId = captainPlanet.SavedClientId;
				persistence.MarkAsDirty(SerializedName);
			}

			UpdateFirstTryOnCurrentMainLevel();
			UpdateConsecutives(GameUtils.Player.Inventory.MaxPinCountSpent > GameUtils.Player.Inventory.LastPinsLost && GameUtils.Player.Inventory.MaxPinCountSpent > 0);
		}

		internal void UpdateConsecutives(bool success)
		{
			// The event fires true only when a streak starts (0 to 1 wins) and false only when a
			// streak of at least one is broken. For example, 3 wins followed by a loss gives 0
			// wins, one more loss, and false.
			bool previous = SaveData.ConsecutiveWins > 0;
			if (success)
			{
				++SaveData.ConsecutiveWins;
				SaveData.ConsecutiveLosses = 0;
				if (SaveData.ConsecutiveWins == 1)
				{
					consecutiveChanged?.Invoke(true);
				}
			}
			else
			{
				SaveData.ConsecutiveWins = 0;
				++SaveData.ConsecutiveLosses;
				if (previous)
				{
					consecutiveChanged?.Invoke(false);
				}
			}

			persistence.MarkAsDirty(SerializedName, true);
		}


		public void RegisterUpdateDataCollection()
		{
			if (StartupHelper.InitialConfigurationCompleted)
			{
				UpdateDataCollectionSetting();
			}
			else
			{
				// Before startup completes, the update is deferred until the sequence ends.
				StartupHelper.StartupSequenceEnded += UpdateDataCollectionSetting;
			}
		}

		public void UpdateDataCollectionSetting()
		{
			// Collection is allowed only when the player has both agreed and seen the disclaimer.
			captainPlanet.DataCollectionAllowed = SaveData.DataCollection?.IsDataCollectionEnabled == true && SaveData.DataCollection.IsDataCollectionPopupShown;
		}

		/// <summary>
		/// The player's notification controller; the save does not tell it when it is loaded (only the
		/// notification cheats call its OnSaveLoaded).
		/// </summary>
		public Notifications.NotificationController Notification => Find.First<Notifications.NotificationController>();
	}
}
