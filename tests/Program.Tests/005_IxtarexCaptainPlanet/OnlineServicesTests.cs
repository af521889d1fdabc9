/*
 * Runs the whole program through StartedProgram.Run with the test's own data folder, drives the
 * online services inside its steps, and checks what they report through events, tasks and
 * callbacks once the run has ended. Native entry points are swapped through StandInOverrides for
 * the unmanaged functions defined here. Those functions record their calls in static lists that a
 * test clears before the run and reads after it, and every override is set back to IntPtr.Zero in
 * a finally block. Where the services wait on a native callback, the test takes the delegate from
 * the wrapper's private field with HandedToNative and invokes it itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Game.DataTables;
using Game.Online;
using Game.Scripts.Events;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Program.Tests.GameModel;
using Program.Tests.Physics;
using Stubs.Online;
using Xunit;

namespace Program.Tests.OnlineServices
{
	/// <summary>
	/// The online services (005) in the started program, where the engine creates CaptainPlanet and
	/// SocialManager as systems. Their hosts are the stand-ins: no account, no network,
	/// nothing bought; cloud saves and the CRM's stored configs in folders of the test's own. Where a
	/// host answers through a callback, the test calls the callback that 005 handed it, as the host
	/// would.
	/// </summary>
	[Collection("Start")]
	public class OnlineServicesTests : IDisposable
	{
		/// <summary>
		/// A fresh folder for each test instance, since xUnit builds one instance per test, so
		/// files written by one test are never seen by another; Dispose deletes it with its
		/// contents.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "online-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Both Folder properties are process-wide static state, so their values as found are kept
		/// here for Dispose to put back.
		/// </summary>
		readonly string cloudFolder = CloudSaveStandIn.Folder;
		readonly string hestiaFolder = HestiaStorageStandIn.Folder;

		public OnlineServicesTests()
		{
			Directory.CreateDirectory(folder);
			// Saves and stored configs go under the per-test folder, so nothing persists from one
			// test into the next.
			CloudSaveStandIn.Folder = Path.Combine(folder, "Cloud");
			HestiaStorageStandIn.Folder = Path.Combine(folder, "Hestia");
		}

		public void Dispose()
		{
			// The old folders are restored before the delete, so the statics never point at a
			// removed directory.
			CloudSaveStandIn.Folder = cloudFolder;
			HestiaStorageStandIn.Folder = hestiaFolder;
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// The delegate that the wrapper handed the native library under that field, as the library
		/// holds it.
		/// </summary>
		static T HandedToNative<T>(object wrapper, string field) where T : Delegate
		{
			// A wrong field name makes GetField return null and the call throw
			// NullReferenceException, and a field of another delegate type fails the cast.
			return (T)wrapper.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wrapper);
		}

		[Fact]
		public void TheStartedServicesFindNoAccountAndAreGoneWithTheProgram()
		{
			CaptainPlanet services = null;
			// Starts at Success so the Error assertion after the run proves the event really
			// fired.
			CaptainPlanet.ConnectionStatus status = CaptainPlanet.ConnectionStatus.Success;
			// Left null unless ListenInitialized answers, so Assert.False needs an actual false,
			// not a missing answer.
			bool? started = null;
			StartedProgram.Run(folder, application =>
			{
				services = CaptainPlanet.Instance;
				Assert.Same(services, application.FindSystem<CaptainPlanet>());
				services.OnGaiaInitialized += (connection, banMessage) => status = connection;
				services.InitOnlineLibs();
				services.ListenInitialized(ok => started = ok);
				Assert.Null(services.AccessToken);
				Assert.Null(services.FedId);
			});

			Assert.Equal(CaptainPlanet.ConnectionStatus.Error, status);
			Assert.False(started);
			// GameApplication.Destroy runs at the end of Run, and Instance must be cleared by
			// then.
			Assert.Null(CaptainPlanet.Instance);
		}

		/// <summary>
		/// UnmanagedCallersOnly methods must be static and cannot capture locals, so the calls are
		/// recorded in a shared static list.
		/// </summary>
		static readonly List<string> lifecycle = new List<string>();

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void Resumed(IntPtr self)
		{
			lock (lifecycle)
				lifecycle.Add("resumed");
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void LanguageChanged(IntPtr self, IntPtr languageCode)
		{
			// The code arrives as a pointer to a zero-terminated UTF-8 string, read without a
			// length.
			lock (lifecycle)
				lifecycle.Add("language " + Marshal.PtrToStringUTF8(languageCode));
		}

		[Fact]
		public unsafe void TheServicesHearTheAppResumeAndTheLanguageChange()
		{
			lifecycle.Clear();
			// Each function pointer's signature must match what the native caller passes, with
			// cdecl and the first IntPtr argument first, or the call is undefined.
			StandInOverrides.Set("CaptainPlanet_OnResume_private", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, void>)&Resumed);
			StandInOverrides.Set("CaptainPlanet_OnLanguageChanged_private", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)&LanguageChanged);
			try
			{
				StartedProgram.Run(folder, application =>
				{
					// As the phone's core calls the application back when it comes to the front.
					((Delegate)typeof(GameApplication).GetField("_OnAppResumedDelegate", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).DynamicInvoke();
					// The new object exists only to hold the component whose SetLanguage reaches
					// the services.
					new GameObject(application.World, "Languages").AddComponent<LocalizationComponent>().SetLanguage(LanguageInfo.French, true);
				});
			}
			finally
			{
				StandInOverrides.Set("CaptainPlanet_OnResume_private", IntPtr.Zero);
				StandInOverrides.Set("CaptainPlanet_OnLanguageChanged_private", IntPtr.Zero);
			}

			// The order follows the step: the resume was raised before the language change.
			Assert.Equal(new[] { "resumed", "language " + LanguageInfo.French.LanguageCode }, lifecycle);
		}

		/// <summary>
		/// Shared by all four start entries below; StartOnlineLibs clears it before each run.
		/// </summary>
		static readonly List<string> started = new List<string>();

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static byte TrackingStarted(IntPtr self, IntPtr eventsJson, long size)
		{
			lock (started)
				started.Add("tracking " + (eventsJson == IntPtr.Zero ? "none" : Marshal.PtrToStringUTF8(eventsJson, (int)size)));
			return 1;
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static byte BillingStarted(IntPtr self, IntPtr fakeBillingFile, IntPtr bundleId)
		{
			lock (started)
				started.Add("billing " + Marshal.PtrToStringUTF8(fakeBillingFile) + " " + Marshal.PtrToStringUTF8(bundleId));
			return 1;
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void ScopeSet(IntPtr self, IntPtr scope)
		{
			lock (started)
				started.Add("scope " + Marshal.PtrToStringUTF8(scope));
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static byte GaiaStarted(IntPtr self)
		{
			lock (started)
				started.Add("gaia");
			return 0;
		}

		/// <summary>
		/// What the online libraries are started with, by the game definition's settings that the
		/// test sets (in a folder of the test's own: GLOTv3_iOS.json, the tracking events).
		/// </summary>
		unsafe List<string> StartOnlineLibs(Action<CaptainPlanetSettingsComponent> configure)
		{
			// Written before the run so the tracking start has an events file; its content is
			// echoed in the "tracking" entry the tests expect.
			File.WriteAllText(Path.Combine(folder, "GLOTv3_iOS.json"), "{ \"events\": [] }");
			// The Set calls below use the same indices, and the finally loop resets all four by
			// walking this array.
			string[] entries = { "CaptainPlanet_Init_GLOTv3_private", "CaptainPlanet_Init_IAP_private", "CaptainPlanet_Gaia_SetAccessTokenScope", "CaptainPlanet_Init_Gaia_private" };
			started.Clear();
			StandInOverrides.Set(entries[0], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, long, byte>)&TrackingStarted);
			StandInOverrides.Set(entries[1], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr, byte>)&BillingStarted);
			StandInOverrides.Set(entries[2], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, void>)&ScopeSet);
			StandInOverrides.Set(entries[3], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, byte>)&GaiaStarted);
			try
			{
				StartedProgram.Run(folder, application =>
				{
					// The settings are added to the game definition in the same step, before
					// InitOnlineLibs, so the libraries start with them.
					configure(application.GameDefinition.AddComponent<CaptainPlanetSettingsComponent>());
					CaptainPlanet.Instance.InitOnlineLibs();
				});
			}
			finally
			{
				foreach (string entry in entries)
					StandInOverrides.Set(entry, IntPtr.Zero);
			}
			// This is the static list itself, not a copy, so the next call's Clear empties it.
			return started;
		}

		[Fact]
		public void GaiaStartsWithTheSettingsScopeAndTrackingWithTheirEventsFile()
		{
			List<string> calls = StartOnlineLibs(settings => settings.AccessTokenScope = "social");

			// Billing entries are filtered out because the billing tests check them; the rest must
			// come in this order.
			Assert.Equal(new[] { "tracking { \"events\": [] }", "scope social", "gaia" }, calls.Where(call => !call.StartsWith("billing", StringComparison.Ordinal)));
		}

		[Fact]
		public void BillingStartsWithTheSettingsFakeBillingFileAndTheApplicationsBundle()
		{
			// BillingStarted joins the file and the bundle id with a space, so an empty bundle id
			// leaves the trailing space in the expected entry.
			List<string> calls = StartOnlineLibs(settings => settings.FakeBillingFilename = "fakebilling.json");

			// The application's bundle id is not given on the desktop.
			Assert.Single(calls, "billing fakebilling.json ");
		}

		[Fact]
		public void BillingStartsWithTheStoreCatalogueOfTheSocialSettings()
		{
			// One catalogue item with one platform and one price, placed under Config in the data
			// folder.
			Directory.CreateDirectory(Path.Combine(folder, "Config"));
			File.WriteAllText(Path.Combine(folder, "Config", "snsconfig.json"), @"{ ""items"": [
				{ ""item"": ""gems_small"", ""quantity"": 50, ""category"": [""gems""],
				  ""platform"": [ { ""name"": ""AppStore"", ""type"": ""iap"", ""price"": [ { ""currency"": ""USD"", ""price"": 1.99 } ] } ] } ] }");
			OfflineStoreData store = null;
			StartedProgram.Run(folder, application =>
			{
				// Attached before InitOnlineLibs so the handler is in place whenever the store
				// loads during the run.
				CaptainPlanet.Instance.OnOfflineStoreLoaded += loaded => store = loaded;
				CaptainPlanet.Instance.InitOnlineLibs();
			});

			// If the store never loaded, store stays null and this line throws instead of failing
			// an assertion.
			Assert.Equal("gems_small", Assert.Single(store.Items).Name);
		}

		[Fact]
		public void ComplianceEndsWithTheLibrarysAnswerOrFailsWithItsErrorCode()
		{
			Task<bool> initialized = null, registered = null;
			StartedProgram.Run(folder, application =>
			{
				CaptainPlanet services = CaptainPlanet.Instance;
				// One callback answers whichever compliance call is pending: (0, true) completes
				// InitCompliancy with true, and (7, false) faults RegisterCompliancy with
				// errorCode 7.
				var answer = HandedToNative<CaptainPlanet.CompliancyCallback>(services, "CompliancyFinishedCallbackDelegate");
				initialized = services.InitCompliancy("{}");
				// The task stays open until the library's callback runs.
				Assert.False(initialized.IsCompleted);
				answer(0, true);
				registered = services.RegisterCompliancy(12, CaptainPlanet.Gender.Female);
				answer(7, false);
			});

			Assert.True(initialized.Result);
			// A faulted task's Exception is an AggregateException, so the thrown exception is its
			// InnerException.
			var failure = Assert.IsType<CaptainPlanet.CompliancyRegistrationException>(registered.Exception.InnerException);
			Assert.Equal(7, failure.errorCode);
		}

		[Fact]
		public void TheBrowsersNewsAndErrorsReachTheServicesUntilTheyAreGone()
		{
			var news = new List<int>();
			int error = 0;
			CaptainPlanet.IGB_UnreadNewsChangedCallback unreadNews = null;
			StartedProgram.Run(folder, application =>
			{
				CaptainPlanet services = CaptainPlanet.Instance;
				services.OnUnreadNewsChanged += news.Add;
				services.OnIGBErrCodeChanged += code => error = code;
				// Kept outside the step so it can be invoked again after the program is gone.
				unreadNews = HandedToNative<CaptainPlanet.IGB_UnreadNewsChangedCallback>(services, "IGB_UnreadNewsChangedCallbackDelegate");
				unreadNews(3);
				HandedToNative<CaptainPlanet.IGB_ErrCodeChangedCallback>(services, "IGB_ErrCodeCallbackDelegate")(-2);
			});
			// A late answer of the browser, once the program is gone, is dropped.
			unreadNews(4);

			// Only the answer given during the run arrived; the late 4 was dropped.
			Assert.Equal(new[] { 3 }, news);
			Assert.Equal(-2, error);
		}

		[Fact]
		public void ACloudSaveIsLoadedBackAndGoneOnceDeleted()
		{
			var answers = new List<string>();
			StartedProgram.Run(folder, application =>
			{
				CaptainPlanet services = CaptainPlanet.Instance;
				services.RegisterSaveCloudCallback((status, file, data) => answers.Add("saved " + status + " " + file));
				services.RegisterLoadCloudCallback((status, file, data) => answers.Add("loaded " + status + " " + file + " " + data));
				services.RegisterDeleteCloudCallback((status, file, data) => answers.Add("deleted " + status + " " + file));
				// Save, load, delete and load again, all on one slot in the folder set in the
				// constructor; the answers are expected in call order.
				services.SaveCloudData("slot1", "{\"level\":12}");
				services.LoadCloudData("slot1");
				services.DeleteCloudData("slot1");
				services.LoadCloudData("slot1");
			});

			// A null and an empty data string both concatenate to the trailing space of the last
			// load.
			Assert.Equal(new[]
			{
				"saved True slot1", "loaded True slot1 {\"level\":12}", "deleted True slot1", "loaded False slot1 ",
			}, answers);
		}

		[Fact]
		public void AStashedRemoteConfigIsKeptForTheNextStart()
		{
			var changes = new List<bool>();
			bool atNextStart = false;
			IntPtr storage = IntPtr.Zero;
			StartedProgram.Run(folder, application =>
			{
				CaptainPlanet services = CaptainPlanet.Instance;
				// The native storage pointer is read through the private hestiaStorage field
				// during the run, while the services still exist.
				storage = ((INativeReference)typeof(CaptainPlanet).GetField("hestiaStorage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(services)).Self;
				Assert.False(services.CanApplyStashedHestiaConfig);
				// Attached after the first assertion, so only changes after the stash are
				// recorded.
				services.CanApplyStashedHestiaConfigChanged += (sender, e) => changes.Add(services.CanApplyStashedHestiaConfig);
				services.StashHestiaConfig(JObject.Parse("{ \"version\": 3, \"offers\": [] }"));
			});
			// The second run uses the same folder, so the stash written by the first run is there
			// at start.
			StartedProgram.Run(folder, application => atNextStart = CaptainPlanet.Instance.CanApplyStashedHestiaConfig);

			// Stashed: it can be applied; the services gone at the end: it can't.
			Assert.Equal(new[] { true, false }, changes);
			Assert.True(atNextStart);
			// The configs go through the native storage that the services constructed.
			Assert.NotEqual(IntPtr.Zero, storage);
		}

		/// <summary>
		/// The game's online component applies a stashed config once the game lets it: it becomes
		/// the CRM's game config, the game hears it was applied, and the game socket takes the servers
		/// of the new config (none is known here, so its connection goes off).
		/// </summary>
		[Fact]
		public void AStashedConfigIsAppliedByTheOnlineComponentOnceTheGameLetsIt()
		{
			var allowed = new List<bool>();
			bool connectionEnabled = true, applied = false, configured = false;
			StartedProgram.Run(folder, application =>
			{
				var root = new GameObject(application.World, "GameRoot");
				application.World.Root.AddChild(root);
				// PurchaseManager and EventManager are on the object before EasyOnlineComponent is
				// added.
				root.AddComponent<PurchaseManager>();
				root.AddComponent<EventManager>().OnAfterHestiaApplied += () => applied = true;
				var online = root.AddComponent<EasyOnlineComponent>();
				var socket = online.Session<GameSocket>();
				// Set to true so a false after the run shows that applying the config turned the
				// connection off.
				socket.enableConnection = true;
				online.CanApplyHestiaConfigChanged += (sender, e) => allowed.Add(online.CanApplyHestiaConfig);

				// Allowing first means the stash below is applied at once; allowed must then hold
				// a single true.
				online.SetApplyHestiaConfig();
				CaptainPlanet.Instance.StashHestiaConfig(JObject.Parse("{ \"version\": 4 }"));
				connectionEnabled = socket.enableConnection;
				configured = CaptainPlanet.Instance.HasGameConfig;
			});

			Assert.Equal(new[] { true }, allowed);
			Assert.True(applied);
			Assert.True(configured);
			Assert.False(connectionEnabled);
		}

		[Fact]
		public void ACrmTableTakesTheOverridesOfTheGameConfigWhenItIsRead()
		{
			string changed = null, kept = null;
			int row = 0, level = 0;
			StartedProgram.Run(folder, application =>
			{
				// Set before the tables are added, so the overrides apply when rows are read.
				// Under "Id.LocId", the row id maps to a new LocId: TypeHuman goes from
				// ALBUM_HUMAN to ALBUM_HUMAN_SPRING. The AvatarDataTable entry leaves the album's
				// TypeMinion01 at ALBUM_MINION, and QuestUnlockLevel goes from 12 to 3.
				CaptainPlanet.Instance.CrmGameConfig = JObject.Parse(@"{ ""lives"": 5, ""Tables"": {
					""AlbumPageDataTable"": { ""Id.LocId"": { ""TypeHuman"": ""ALBUM_HUMAN_SPRING"" } },
					""AvatarDataTable"": { ""Id.LocId"": { ""TypeMinion01"": ""ALBUM_OTHER"" } },
					""ConfigDataTable"": { ""Id.Value"": { ""QuestUnlockLevel"": 3 } } } }");
				var album = DataTableTests.AddTable<AlbumPageDataTable>(application, @"[
					{ ""Id"": ""TypeHuman"", ""LocId"": ""ALBUM_HUMAN"" }, { ""Id"": ""TypeMinion01"", ""LocId"": ""ALBUM_MINION"" } ]");
				changed = album.GetLocalizedTitle(CharacterType.TypeHuman);
				kept = album.GetLocalizedTitle(CharacterType.TypeMinion01);
				// The config table parses its rows without calling its base.
				var config = DataTableTests.AddTable<ConfigDataTable>(application, @"[ { ""Id"": ""QuestUnlockLevel"", ""Value"": 12 } ]");
				(row, level) = (config.TryGetValue<int>("QuestUnlockLevel"), config.Config.QuestUnlockLevel);
			});

			Assert.Equal("ALBUM_HUMAN_SPRING", changed);
			Assert.Equal("ALBUM_MINION", kept);
			// Both the row lookup and the parsed Config property must give the override.
			Assert.Equal((3, 3), (row, level));
		}

		[Fact]
		public void TheCrmConfigsOptionsAreReadByTheirTypeAndItsTablesAreNoOptions()
		{
			IReadOnlyDictionary<string, object> options = null;
			StartedProgram.Run(folder, application =>
			{
				CaptainPlanet services = CaptainPlanet.Instance;
				// Number, boolean and string values become options, and the object under "Offers"
				// does not; 5 reads as int and 1.5 as float.
				services.CrmGameConfig = JObject.Parse(@"{ ""lives"": 5, ""speed"": 1.5, ""hints"": true, ""theme"": ""spring"", ""Offers"": { ""a"": 1 } }");
				options = ((IPerformanceOptionProvider)services).Options;
				Assert.True(services.HasGameConfig);
			});

			Assert.Equal(new[] { "hints", "lives", "speed", "theme" }, new SortedSet<string>(options.Keys));
			Assert.IsType<int>(options["lives"]);
			Assert.IsType<float>(options["speed"]);
			Assert.IsType<bool>(options["hints"]);
		}

		[Fact]
		public void ASocialLoginEndsThroughTheLibrarysCallbackAndNoAvatarIsThere()
		{
			var finished = new List<SocialManager.SNSType>();
			StartedProgram.Run(folder, application =>
			{
				SocialManager social = SocialManager.GetInstance();
				Assert.Same(social, application.FindSystem<SocialManager>());
				social.OnLoginFinished += finished.Add;
				// Login alone finishes nothing; the callback invoked next raises OnLoginFinished
				// with its type.
				social.Login(SocialManager.SNSType.Facebook);
				HandedToNative<SocialManager.LoginFinishedCallback>(social, "LoginFinishedCallbackDelegate")(SocialManager.SNSType.Facebook);
				// With no avatar cached, reading the path throws.
				Assert.Throws<InvalidOperationException>(() => social.FacebookAvatarCachePath);
			});

			Assert.Equal(new[] { SocialManager.SNSType.Facebook }, finished);
		}
	}
}
