/*
 * Runs the sound system in a started program and checks what it does. Each test instance writes
 * two banks, Init and Other, with their JSON label tables into a temporary folder of its own. It
 * runs the program there and checks the native calls that NativeCalls records and the log entries
 * a Recorder collects. Most tests clear the recorded calls once setup is done, so only the calls
 * of the step under test are left. Tests that change process-wide state (loggers, log level,
 * native overrides) put it back in finally blocks, because the "Start" collection shares that
 * state between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.VSS;
using Newtonsoft.Json.Linq;
using Program.Tests.Physics;
using Program.Tests.OnlineServices;
using Xunit;

namespace Program.Tests.VSS
{
	/// <summary>
	/// The sound system in the started program: a bank's label tables read from its JSON
	/// resource, actors made from its templates, actions started by label, the context's pauses, a
	/// bank reloaded when its file changes, and the settings' log level. The native sound system is
	/// the stand-in; NativeCalls records what the front hands it.
	/// </summary>
	[Collection("Start")]
	public class SoundTests : IDisposable
	{
		/// <summary>
		/// Init's tables hold one actor template, the listener's, and three cues, two of which the
		/// context starts for pause and resume. They also hold a state set with two states and two
		/// game parameters, of which only Speed has isGlobal true. The game-parameter test expects
		/// Speed alone to be offered.
		/// </summary>
		const string Bank = @"{
			""Actor Templates"": [ { ""type"": ""VssActorTemplate"", ""label"": ""AudioListener.Listener"", ""GUID"": ""g-listener"" } ],
			""Actions"": [
				{ ""type"": ""VssCue"", ""label"": ""Jump"", ""GUID"": ""g-jump"" },
				{ ""type"": ""VssCue"", ""label"": ""Actions \\Playback\\All Containers\\Pause"", ""GUID"": ""g-pause"" },
				{ ""type"": ""VssCue"", ""label"": ""Actions \\Playback\\All Containers\\Resume"", ""GUID"": ""g-resume"" } ],
			""Containers"": [], ""Platform Profiles"": [],
			""State Sets"": [ { ""type"": ""VssStateSet"", ""label"": ""Weather"", ""GUID"": ""g-weather"", ""states"": [ ""Sunny"", ""Rainy"" ] } ],
			""Game Parameters"": [
				{ ""type"": ""VssGameParameter"", ""label"": ""Speed"", ""isGlobal"": true, ""defaultValue"": 0.5, ""min"": 0, ""max"": 2, ""bContinue"": true, ""id"": 1 },
				{ ""type"": ""VssGameParameter"", ""label"": ""Distance"", ""isGlobal"": false, ""defaultValue"": 3, ""min"": 0, ""max"": 9, ""bContinue"": true, ""id"": 2 } ] }";

		/// <summary>
		/// Other has no actor templates and no Jump, so playing Jump on it logs both label
		/// failures. Walk is a Folder, not a VssCue, and after this bank is loaded the action table
		/// holds only Run.
		/// </summary>
		const string OtherBank = @"{
			""Actor Templates"": [],
			""Actions"": [ { ""type"": ""VssCue"", ""label"": ""Run"", ""GUID"": ""g-run"" }, { ""type"": ""Folder"", ""label"": ""Walk"", ""GUID"": ""g-walk"" } ],
			""Containers"": [], ""State Sets"": [], ""Game Parameters"": [], ""Platform Profiles"": [] }";

		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets a fresh folder, and Dispose
		/// removes it.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "sound-" + Guid.NewGuid().ToString("N"));

		public SoundTests()
		{
			// Each bank "X.bnk" at the folder's root has its tables in "X.json" under
			// Ixtarex/VoxSoundSystem. The .bnk files only hold a short text. No Missing.bnk is
			// written, so the bank-replacing test can load a bank that has no files.
			string resources = Path.Combine(folder, "Ixtarex", "VoxSoundSystem");
			Directory.CreateDirectory(resources);
			File.WriteAllText(Path.Combine(folder, "Init.bnk"), "bank");
			File.WriteAllText(Path.Combine(resources, "Init.json"), Bank);
			File.WriteAllText(Path.Combine(folder, "Other.bnk"), "bank");
			File.WriteAllText(Path.Combine(resources, "Other.json"), OtherBank);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Adds under a lock on the list. The log-level test takes the same lock when it clears the
		/// list, so entries logged from another thread cannot collide with that clear.
		/// </summary>
		class Recorder : ILogger
		{
			public readonly List<string> Messages = new List<string>();
			public void EntryAdded(LogEntry entry) { lock (Messages) Messages.Add(entry.Message); }
		}

		/// <summary>
		/// Loads the bank, makes a persistent object of the world (one kept from level to level)
		/// with an actor, which it makes when the actor is created, and a listener, and starts the
		/// action "Jump" on the actor; gives the actor and what was logged.
		/// </summary>
		List<string> PlayJump(string bank, NativeCalls calls, out AudioActorComponent actor)
		{
			var recorder = new Recorder();
			AudioActorComponent made = null;
			// The logger is added to the global Log before the run and removed in finally, so a
			// failed run does not leave it listening to later tests.
			Log.AddLogger(recorder);
			try
			{
				StartedProgram.Run(folder, application =>
				{
					VoxSoundSystemFramework.LoadEditorSetupInfo(bank);
					var sound = new GameObject(application.World, "Sound");
					sound.Flags = GameObject.FlagsType.KeepOnLoad;
					made = sound.AddComponent<AudioActorComponent>();
					// The listener type is found by its name among the sound assembly's types and
					// added by Type. Its actor template label, AudioListener.Listener, is the one
					// Other's tables lack.
					sound.AddComponent(typeof(VoxSoundSystemFramework).Assembly.GetType("Ixtarex.VSS.AudioListenerComponent"));
					application.World.Root.AddChild(sound);
					// Cleared after both components are set up, so what is left is only what
					// StartAction("Jump") sends: one start with Init, nothing with Other.
					calls.Clear();
					made.StartAction("Jump");
				});
			}
			finally
			{
				Log.RemoveLogger(recorder);
			}
			// An out parameter cannot be used inside a lambda, so the actor is caught in a local
			// and handed out once the run is over.
			actor = made;
			return recorder.Messages;
		}

		[Fact]
		public void APersistentObjectsActorPlaysAnActionByItsLabel()
		{
			using var calls = new NativeCalls();
			List<string> messages = PlayJump("Init.bnk", calls, out AudioActorComponent actor);

			// A non-zero Id shows the actor was made on the native side even when its actions
			// fail.
			Assert.NotEqual(0ul, actor.Id);
			Assert.Equal("AudioActor", VssInteropApi.GetActorLabel(actor.Id));
			// Started actions reach the native side as "start {GUID} on actor id", with the GUID
			// taken from the label table.
			Assert.Equal(new[] { "start {g-jump} on " + actor.Id }, calls.Calls);
			Assert.DoesNotContain(messages, message => message.StartsWith("Failed", StringComparison.Ordinal));
		}

		[Fact]
		public void AMovingActorAndListenerTellTheSoundSystemTheirVelocity()
		{
			using var calls = new NativeCalls();
			GameObject sound = null;
			StartedProgram.Run(folder,
				application =>
				{
					// Made as a level's template makes it, the actor told to follow its velocity before
					// it is created, on an object kept from level to level.
					VoxSoundSystemFramework.LoadEditorSetupInfo("Init.bnk");
					// Runs TemplateSystem's static constructor so its setup is done before the
					// template below is converted.
					RuntimeHelpers.RunClassConstructor(typeof(TemplateSystem).TypeHandle);
					var components = new TArray("Components");
					// HasVelocity is set in the template, so it is on the actor before the actor
					// is created.
					components.SetNode("0", new TObject(new TValue(TNode.TypeName, typeof(AudioActorComponent).FullName), new TValue("HasVelocity", true)));
					components.SetNode("1", new TObject(new TValue(TNode.TypeName, "Ixtarex.VSS.AudioListenerComponent")));
					// The flag is given as the text "KeepOnLoad" and is converted to the flags
					// type along with the rest of the template.
					sound = (GameObject)new TObject(new TValue(TNode.TypeName, typeof(GameObject).FullName), new TValue("Name", "Car"), new TValue("Flags", "KeepOnLoad"), components)
						.ConvertToNodeType(new TemplateContext(), typeof(GameObject));
					application.World.Root.AddChild(sound);
				},
				application => sound.Transform.WorldPosition = new Vector3(2, 0, 0),
				application => { });

			Component listener = sound.Components.Single(component => component.GetType().Name == "AudioListenerComponent");
			// The listener's native id is read from its private field m_id by reflection.
			ulong listenerId = (ulong)listener.GetType().GetField("m_id", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(listener);
			// The object is moved by 2 along x after it joins, and an empty step follows. Both the
			// actor and the listener must have sent a velocity whose first value is not 0.
			foreach (ulong id in new[] { sound.GetComponent<AudioActorComponent>().Id, listenerId })
				Assert.Contains(calls.Calls, call => call.StartsWith("velocity ", StringComparison.Ordinal) && !call.StartsWith("velocity 0 ", StringComparison.Ordinal) && call.EndsWith(" on " + id, StringComparison.Ordinal));
		}

		[Fact]
		public void AnActionOrTemplateThatNoBankHoldsStartsNothingAndIsLogged()
		{
			using var calls = new NativeCalls();
			List<string> messages = PlayJump("Other.bnk", calls, out AudioActorComponent actor);

			// The actor is still made, but without a GUID for Jump nothing is started, and no call
			// of any kind is recorded.
			Assert.NotEqual(0ul, actor.Id);
			Assert.Empty(calls.Calls);
			Assert.Contains("Failed to convert from Actor Template label 'AudioListener.Listener' to Actor Template GUID", messages);
			// The expected text is matched exactly as logged, including the missing space before
			// "to".
			Assert.Contains("Failed to convert from Action label 'Jump'to Action GUID", messages);
		}

		[Fact]
		public void EachBankReplacesTheLabelsOfTheOneBeforeAndAMissingBankChangesNothing()
		{
			using var calls = new NativeCalls();
			StartedProgram.Run(folder, application =>
			{
				VoxSoundSystemFramework.LoadEditorSetupInfo("Init.bnk");
				calls.Clear();
				// Loading Other replaces Init's tables. Once its tables are read, the bank is
				// unloaded by a non-zero handle.
				VoxSoundSystemFramework.LoadEditorBankInfo("Other.bnk");
				// Read once its tables are in: the bank itself is unloaded.
				Assert.Single(calls.Calls, call => call.StartsWith("unload ", StringComparison.Ordinal) && call != "unload 0");
				calls.Clear();
				// Missing.bnk has no files, so the asserts after the run show the tables still
				// hold Other's entries and no call was made. The actor template table is empty
				// because Other replaced Init's listener entry with none.
				VoxSoundSystemFramework.LoadEditorBankInfo("Missing.bnk");
			});

			Assert.Equal(new[] { "Run" }, VoxSoundSystemFramework.ActionLabeltoGUID.Keys);
			Assert.Empty(VoxSoundSystemFramework.ActorTemplateLabeltoGUID);
			Assert.Empty(calls.Calls);
		}

		[Fact]
		public void PausesOfTheContextNestAndOnlyTheLastResumeResumesIt()
		{
			using var calls = new NativeCalls();
			AudioContextComponent context = null;
			StartedProgram.Run(folder, application =>
			{
				VoxSoundSystemFramework.LoadEditorSetupInfo("Init.bnk");
				var sound = new GameObject(application.World, "Context");
				context = sound.AddComponent<AudioContextComponent>();
				application.World.Root.AddChild(sound);
				// Its context is made when the object is activated again (the first time it starts).
				sound.Enabled = false;
				sound.Enabled = true;
				calls.Clear();
				// Trace of the nesting: pause 0→1 starts Pause, pause 1→2 sends nothing, resume
				// 2→1 sends nothing (only one call so far), resume 1→0 starts Resume, and a resume
				// at 0 sends nothing. That leaves exactly two calls.
				context.PauseAudioRendering();
				context.PauseAudioRendering();
				context.ResumeAudioRendering();
				Assert.Single(calls.Calls);
				context.ResumeAudioRendering();
				context.ResumeAudioRendering();
			});

			// The global actor is looked up from the context's id, and both cues must have gone to
			// it.
			ulong globalActor = VssInteropApi.GetGlobalActor(context.Id);
			Assert.NotEqual(0ul, globalActor);
			Assert.Equal(new[] { "start {g-pause} on " + globalActor, "start {g-resume} on " + globalActor }, calls.Calls);
		}

		/// <summary>
		/// Loads the bank and makes an object of the world with a context, its global actor, the sound
		/// settings and the component; activated once it has joined (its context is made then).
		/// </summary>
		static T AddToMusic<T>(GameApplication application, out AudioContextComponent context) where T : Component
		{
			// The context, global actor and settings are added before the tested component, and
			// the object is toggled after it joins so the context is made. Callers then find the
			// global actor ready.
			VoxSoundSystemFramework.LoadEditorSetupInfo("Init.bnk");
			var sound = new GameObject(application.World, "Music");
			context = sound.AddComponent<AudioContextComponent>();
			sound.AddComponent<AudioGlobalActorComponent>();
			sound.AddComponent<AudioSettingsComponent>();
			T component = sound.AddComponent<T>();
			application.World.Root.AddChild(sound);
			sound.Enabled = false;
			sound.Enabled = true;
			return component;
		}

		[Fact]
		public void AChosenGlobalGameParameterStartsAtItsDefaultOnTheContextsGlobalActor()
		{
			using var calls = new NativeCalls();
			AudioContextComponent context = null;
			AudioGameParameterComponent parameter = null;
			Dictionary<string, AudioVariableDefinition> offered = null;
			StartedProgram.Run(folder, application =>
			{
				parameter = AddToMusic<AudioGameParameterComponent>(application, out context);
				// The parameters on offer are read before one is chosen. Only the global ones are
				// offered.
				offered = parameter.GameParameters;
				calls.Clear();
				// Choosing Speed sets it to its default 0.5 on the global actor. Setting
				// CurrentValue then sends 1.5, and the max of 2 comes from the table.
				parameter.Parameter = offered["Speed"];
				parameter.CurrentValue = 1.5f;
			});

			ulong globalActor = VssInteropApi.GetGlobalActor(context.Id);
			Assert.Equal(new[] { "Speed" }, offered.Keys);
			Assert.Equal(new[] { "set Speed=0.5 on " + globalActor, "set Speed=1.5 on " + globalActor }, calls.Calls);
			Assert.Equal(2f, parameter.MaxValue);
		}

		[Fact]
		public void AChosenStateSetOffersItsStatesAndStartsAtTheFirstOnTheGlobalActor()
		{
			using var calls = new NativeCalls();
			AudioContextComponent context = null;
			List<string> offered = null;
			StartedProgram.Run(folder, application =>
			{
				var state = AddToMusic<AudioStateComponent>(application, out context);
				calls.Clear();
				// Choosing Weather offers its states in table order and sets the first, Sunny, on
				// the global actor.
				state.StateSet = state.StateSets["Weather"];
				offered = state.States.Keys.ToList();
			});

			Assert.Equal(new[] { "Sunny", "Rainy" }, offered);
			Assert.Equal(new[] { "state Weather=Sunny on " + VssInteropApi.GetGlobalActor(context.Id) }, calls.Calls);
		}

		/// <summary>
		/// Allocated once and kept for the life of the process, so the pointer On returns stays
		/// valid whenever the native side reads it.
		/// </summary>
		static readonly IntPtr on = Marshal.StringToHGlobalAnsi("1");

		/// <summary>
		/// With the three functions below, these answer the four user-parameter queries: one
		/// parameter, Boolean, Enabled, with the value "1". Each ignores the index it is given.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static int OneParameter() => 1;

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static int FlagType(int index) => (int)VssUserParameterType.Boolean;

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static int EnabledDefinition(int index) => (int)VssUserParameterDefinition.Enabled;

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static IntPtr On(int index) => on;

		/// <summary>
		/// The sound system's user parameters (here one, Enabled, on) are the settings' own, and a
		/// performance option of the CRM's game config that names one sets it.
		/// </summary>
		[Fact]
		public unsafe void AGameOptionNamingASoundParameterSetsIt()
		{
			using var calls = new NativeCalls();
			string[] entries = { "VoxSoundSystemFramework_GetUserParametersCount", "VoxSoundSystemFramework_GetUserParameterType", "VoxSoundSystemFramework_GetUserParameterDefinition", "VoxSoundSystemFramework_GetUserParameterValue" };
			// Function pointers to the static methods above replace the native entries, so the
			// settings component sees that one parameter.
			StandInOverrides.Set(entries[0], (IntPtr)(delegate* unmanaged[Cdecl]<int>)&OneParameter);
			StandInOverrides.Set(entries[1], (IntPtr)(delegate* unmanaged[Cdecl]<int, int>)&FlagType);
			StandInOverrides.Set(entries[2], (IntPtr)(delegate* unmanaged[Cdecl]<int, int>)&EnabledDefinition);
			StandInOverrides.Set(entries[3], (IntPtr)(delegate* unmanaged[Cdecl]<int, IntPtr>)&On);
			try
			{
				StartedProgram.Run(folder, application =>
				{
					// The CRM reads the options' values from its library, whose stand-in answers false.
					CaptainPlanet.Instance.CrmGameConfig = JObject.Parse("{ \"Enabled\": true, \"lives\": 5 }");
					new GameObject(application.World, "Settings").AddComponent<AudioSettingsComponent>();
				});
			}
			finally
			{
				// Zero puts each entry back to its default for the tests that follow.
				foreach (string entry in entries)
					StandInOverrides.Set(entry, IntPtr.Zero);
			}

			Assert.Equal(new[] { "parameter Enabled=0" }, calls.Calls);
		}

		[Fact]
		public void ABankChangedOnDiskIsReloadedOnceOnTheNextFrame()
		{
			using var calls = new NativeCalls();
			// The bank component is found by name, and its OnChanged is invoked by reflection just
			// as a file watcher would call it.
			Type bankType = typeof(VoxSoundSystemFramework).Assembly.GetType("Ixtarex.VSS.AudioBankComponent");
			Component bank = null;
			MethodInfo onChanged = bankType.GetMethod("OnChanged");
			var change = new FileSystemEventArgs(WatcherChangeTypes.Changed, folder, "Init.bnk");
			StartedProgram.Run(folder,
				application =>
				{
					// Made as a level's template makes it: the component has its bank before it joins.
					RuntimeHelpers.RunClassConstructor(typeof(TemplateSystem).TypeHandle);
					var components = new TArray("Components");
					// BankPath is set in the template, so the component has its bank before it
					// joins the world.
					components.SetNode("0", new TObject(new TValue(TNode.TypeName, bankType.FullName), new TValue("BankPath", Path.Combine(folder, "Init.bnk"))));
					var sound = (GameObject)new TObject(new TValue(TNode.TypeName, typeof(GameObject).FullName), new TValue("Name", "Bank"), components)
						.ConvertToNodeType(new TemplateContext(), typeof(GameObject));
					application.World.Root.AddChild(sound);
					// The object has only this one component, so asking for any Component returns
					// the bank component.
					bank = sound.GetComponent<Component>();
					calls.Clear();
					// Two changes in the same frame send nothing yet. After the next frame exactly
					// one unload is recorded, so the two changes were taken as one reload.
					onChanged.Invoke(bank, new object[] { change });
					onChanged.Invoke(bank, new object[] { change });
					Assert.Empty(calls.Calls);
				},
				application => { });

			Assert.Single(calls.Calls, call => call.StartsWith("unload ", StringComparison.Ordinal));
		}

		/// <summary>
		/// The settings file saved by renaming a draft into its place (the listener hands that
		/// on as a rename) tells the settings' listeners, as a change of the file does.
		/// </summary>
		[Fact]
		public void SettingsRenamedIntoPlaceAreTakenAsChanged()
		{
			int told = 0;
			StartedProgram.Run(folder, application =>
			{
				var settings = new GameObject(application.World, "Settings").AddComponent<AudioSettingsComponent>();
				settings.PropertyProviderChanged += (sender, e) => told++;
				// RenamedEventArgs takes the new name before the old one: the draft is renamed to
				// Settings.vsssettings, and listeners must be told exactly once.
				settings.OnRenamed(new RenamedEventArgs(WatcherChangeTypes.Renamed, folder, "Settings.vsssettings", "draft.tmp"));
			});

			Assert.Equal(1, told);
		}

		[Fact]
		public void TheSettingsLogLevelFiltersTheSoundSystemsNativeLog()
		{
			var recorder = new Recorder();
			// The delegate the native side logs through is read from a private static field and
			// called directly.
			var nativeLog = (VoxSoundSystemFramework.LogFunc)typeof(VoxSoundSystemFramework).GetField("NativeLogDelegate", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Log.AddLogger(recorder);
			try
			{
				StartedProgram.Run(folder, application =>
				{
					var settings = new GameObject(application.World, "Settings").AddComponent<AudioSettingsComponent>();
					// Cleared after the settings are made, so their own setup messages do not
					// count.
					lock (recorder.Messages)
						recorder.Messages.Clear();
					// At Warning, the native Info "quiet" is dropped and the Error "loud" passes.
					// The program's own Info "program quiet" is dropped too.
					settings.CurrentLogLevel = Ixtarex.Logs.LogLevel.Warning;
					nativeLog("VSS", VoxSoundSystemFramework.LogLevel.Info, "quiet");
					nativeLog("VSS", VoxSoundSystemFramework.LogLevel.Error, "loud");
					Log.Info("program quiet");
					// The program's level is cleared, yet the next native Info is still dropped,
					// so the sound system keeps its own filter.
					Log.LogLevel = Ixtarex.Logs.LogLevel.Invalid;
					nativeLog("VSS", VoxSoundSystemFramework.LogLevel.Info, "sound still quiet");
				});
			}
			finally
			{
				Log.RemoveLogger(recorder);
				// Both levels are put back for later tests.
				Log.LogLevel = Ixtarex.Logs.LogLevel.Invalid;
				VoxSoundSystemFramework.SetLogLevel(Ixtarex.Logs.LogLevel.Info);
			}

			Assert.Equal("loud", recorder.Messages[0]);
			Assert.DoesNotContain(recorder.Messages, message => message.Contains("quiet"));
		}
	}
}
