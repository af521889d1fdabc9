using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Game;
using Game.Tracking;
using Ixtarex.Engine;
using Manhattan;
using Program.Tests.Physics;
using Xunit;
using static Program.Tests.Manhattan.JobTests;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The DLC manager, a system the start creates, makes the asset installer with its
	/// DLC strategy, advances it on update and hears the installer's initialization through the
	/// strategy. The stand-in raises no event, so the strategy's native callback is called here
	/// with the weak handle native code passes back.
	/// </summary>
	[Collection("Start")]
	public unsafe class DlcManagerTests
	{
		internal static int calls;
		static IntPtr strategyGiven;

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static byte Succeeded(IntPtr self) => 1;

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		internal static IntPtr Counted(IntPtr self)
		{
			calls++;
			return IntPtr.Zero;
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static IntPtr StrategyGiven(IntPtr self, IntPtr strategy)
		{
			strategyGiven = strategy;
			return IntPtr.Zero;
		}

		/// <summary>
		/// Runs the action with the stand-in's entry answered by the test's function.
		/// </summary>
		internal static void With(string entry, IntPtr function, Action action)
		{
			calls = 0;
			StandInOverrides.Set(entry, function);
			try
			{
				action();
			}
			finally
			{
				StandInOverrides.Set(entry, IntPtr.Zero);
			}
		}

		/// <summary>
		/// The world with the tracking the manager reports to, and the manager with a table of
		/// contents that holds the packs given, as the installer's would.
		/// </summary>
		internal static DlcManager WithPacks(GameApplication application, params string[] packs)
		{
			var tracking = new GameObject(application.World, "Tracking");
			application.World.Root.AddChild(tracking);
			tracking.AddComponent<GameTrackingComponent>();
			var dlcManager = application.FindSystem<DlcManager>();
			typeof(DlcManager).GetField("assetSet", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(dlcManager, new AssetSet(Array.ConvertAll(packs, pack => (Asset)new Bundle { name = pack }).ToList(), new List<Locale>()));
			return dlcManager;
		}

		/// <summary>
		/// The installation ends installed, as the installer tells it.
		/// </summary>
		internal static void FinishInstalled(Installation installation)
		{
			With("ResultAdapter_GetIsSucceeded", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, byte>)&Succeeded, () =>
				With("InstallationFinishedEventData_private_IsSucceeded", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, byte>)&Succeeded, () =>
					Raise(installation, typeof(Installation), "_OnFinishedFunction", "mWeakGCHandle", (IntPtr)0x200)));
		}

		static Dictionary<string, Installation> Installations(DlcManager dlcManager) => (Dictionary<string, Installation>)Field(dlcManager, typeof(DlcManager), "activeInstallations");

		static object Field(object owner, Type declaringType, string nameEnd)
		{
			foreach (FieldInfo field in declaringType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
			{
				if (field.Name.EndsWith(nameEnd))
					return field.GetValue(owner);
			}
			throw new MissingFieldException(declaringType.Name, nameEnd);
		}

		static void RaiseInitialization(DlcManager dlcManager, string callbackField)
		{
			var strategy = new DLCAssetManagerStrategy(dlcManager);
			var callback = (Delegate)((GCHandle)Field(strategy, typeof(AssetManagerStrategy), callbackField)).Target;
			callback.DynamicInvoke(Field(strategy, typeof(AssetManagerStrategy), "mWeakHandle"), (IntPtr)0x100);
		}

		[Fact]
		public void TheStartCreatesTheDlcManagerWithItsInstallerWhoseInitializationItHears()
		{
			GameRun.InWorld(application =>
			{
				var dlcManager = application.FindSystem<DlcManager>();
				Assert.NotNull(dlcManager);
				Assert.IsType<AssetManager>(Field(dlcManager, typeof(DlcManager), "assetManager"));
				Assert.False(dlcManager.InitializationFinished.IsCompleted);

				((ISystem)dlcManager).OnUpdate(2d);
				RaiseInitialization(dlcManager, "_AssetManagerStrategy_OnInitializationOkFunction");

				Assert.True(dlcManager.InitializationFinished.IsCompletedSuccessfully);
				Assert.False(dlcManager.IsDownloading);
			});
		}

		/// <summary>
		/// The manager starts its installer with its settings as it is created; a pack requested
		/// from its table of contents, once installed, is told mounted and leaves the installations.
		/// </summary>
		[Fact]
		public void TheStartedManagerHasItsSettingsAndAnInstalledPackIsToldMounted()
		{
			GameRun.InWorld(application =>
			{
				var dlcManager = WithPacks(application, "DLC_Forest");
				Assert.Empty(dlcManager.MandatoryDlc);
				string mounted = null;
				dlcManager.OnDlcMounted += name => mounted = name;

				dlcManager.RequestBackgroundDownload("DLC_Forest");
				FinishInstalled(Installations(dlcManager)["DLC_Forest"]);

				Assert.Equal("DLC_Forest", mounted);
				Assert.Empty(Installations(dlcManager));
			});
		}

		/// <summary>
		/// Once its installer is initialised, the manager checks for a newer table of contents; the
		/// one switched to becomes its set, and the table of contents is available.
		/// </summary>
		[Fact]
		public void TheInitialisedManagerChecksForATableOfContentsAndTakesTheOneSwitchedTo()
		{
			GameRun.InWorld(application =>
			{
				var dlcManager = WithPacks(application, "DLC_Forest");
				var before = Field(dlcManager, typeof(DlcManager), "assetSet");

				With("AssetManagerAdapter_CheckUpdate", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr>)&Counted, () =>
				{
					RaiseInitialization(dlcManager, "_AssetManagerStrategy_OnInitializationOkFunction");
					Assert.Equal(1, calls);
				});
				RaiseInitialization(dlcManager, "_AssetManagerStrategy_OnSwitchedToUpdateOkFunction");

				Assert.True(dlcManager.TocAvailable.IsCompletedSuccessfully);
				Assert.NotSame(before, Field(dlcManager, typeof(DlcManager), "assetSet"));
			});
		}

		/// <summary>
		/// A pack not yet started is cancelled, though the tracking has no name for it; a forced
		/// installation is handed to the manager like the ones it starts itself: it is given the
		/// DLC installation strategy and its start is heard.
		/// </summary>
		[Fact]
		public void AForcedInstallationIsTheManagersAndAPackIsCancelled()
		{
			GameRun.InWorld(application =>
			{
				var dlcManager = WithPacks(application, "DLC_Forest");
				dlcManager.RequestBackgroundDownload("DLC_Forest");
				With("InstallationAdapter_Cancel", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr>)&Counted, () =>
				{
					dlcManager.CancelInstallation(Installations(dlcManager)["DLC_Forest"]);
					Assert.Equal(1, calls);
				});

				var installation = Installation.ForContext(new AssetSet(new List<Asset> { new Bundle { name = "DLC_Lake" } }, new List<Locale>()));

				With("InstallationAdapter_SetInstallationStrategy", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr>)&StrategyGiven, () =>
					dlcManager.ForceInstallation(installation));
				Raise(installation, typeof(Installation), "_OnStartedFunction", "mWeakGCHandle", (IntPtr)0x201);

				var strategy = Field(dlcManager, typeof(DlcManager), "installationStrategy");
				Assert.IsType<DLCInstallationStrategy>(strategy);
				Assert.Equal((IntPtr)Field(strategy, typeof(InstallationStrategy), "self"), strategyGiven);
				Assert.True(dlcManager.IsDownloading);
				Assert.Same(installation, Installations(dlcManager)["DLC_Lake"]);

			});
		}
	}
}
