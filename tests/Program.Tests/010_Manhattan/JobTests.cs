using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Manhattan;
using Xunit;

namespace Program.Tests.Manhattan
{
	/// <summary>
	/// The installer's jobs on the native core's stand-in: an asset set installed with progress
	/// and one uninstalled. The stand-in downloads nothing and raises no event, so each
	/// event is raised here through the very callback that 010 handed to native code, with the
	/// weak handle that native code passes back, as the native core raises it.
	/// </summary>
	public class JobTests
	{
		public JobTests()
		{
			// xUnit creates a new class instance for each test, so this mapping runs before every
			// test.
			Stubs.NativeStandIn.Map(typeof(AssetManager).Assembly);
		}

		class ManagerStrategy : DefaultAssetManagerStrategy
		{
			public bool Initialized;
			public Result SwitchResult;

			public override void OnInitializationOk(InitializedContext i_context)
			{
				Initialized = true;
				// Asks for the update check from inside the initialization callback. The test
				// raises the update-check callback itself, after this one.
				i_context.CheckUpdate();
			}

			public override void OnUpdateCheckOk(UpdateContext i_context)
			{
				// Keeps SwitchTo's result so the test can check that the call returned one.
				SwitchResult = i_context.SwitchTo(CancelActiveInstallationsOption.DoNotCancel);
			}
		}

		class InstallStrategy : DefaultInstallationStrategy
		{
			public int ReadyForDownload;

			public override void OnReadyForDownload(AssetReadyForDownloadContext i_context)
			{
				ReadyForDownload++;
				// Counts the event, then lets the default handling run as before.
				base.OnReadyForDownload(i_context);
			}
		}

		/// <summary>
		/// Takes declaringType instead of owner.GetType() because reflection on a derived type does
		/// not return private fields declared on its base. The first field whose name ends in
		/// nameEnd wins, and no match throws MissingFieldException.
		/// </summary>
		static object Field(object owner, Type declaringType, string nameEnd)
		{
			foreach (FieldInfo field in declaringType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
			{
				if (field.Name.EndsWith(nameEnd))
				{
					return field.GetValue(owner);
				}
			}
			throw new MissingFieldException(declaringType.Name, nameEnd);
		}

		/// <summary>
		/// Calls the callback that the wrapper rooted for native code under the field ending in
		/// callbackField, with the wrapper's weak handle and the event's native pointer.
		/// </summary>
		internal static void Raise(object wrapper, Type declaringType, string callbackField, string weakHandleField, IntPtr eventData)
		{
			// The callback field holds a GCHandle whose Target is the delegate. DynamicInvoke
			// wraps any exception from the callback in TargetInvocationException, and the last
			// test relies on that.
			var callback = (Delegate)((GCHandle)Field(wrapper, declaringType, callbackField)).Target;
			callback.DynamicInvoke(Field(wrapper, declaringType, weakHandleField), eventData);
		}

		[Fact]
		public void AnAssetSetIsInstalledWithProgress()
		{
			var managerStrategy = new ManagerStrategy();
			using var manager = new AssetManager(managerStrategy);
			AssetManager.SetFileTypeExtension(FileType.Installed, ".pack");
			manager.Initialize(new Settings());
			Raise(managerStrategy, typeof(AssetManagerStrategy), "_AssetManagerStrategy_OnInitializationOkFunction", "mWeakHandle", (IntPtr)0x100);
			Raise(managerStrategy, typeof(AssetManagerStrategy), "_AssetManagerStrategy_OnUpdateCheckOkFunction", "mWeakHandle", (IntPtr)0x101);
			Assert.True(managerStrategy.Initialized);
			Assert.NotNull(managerStrategy.SwitchResult);

			var installStrategy = new InstallStrategy();
			Installation installation = manager.CreateInstallation(SchedulingPolicy.PushBack, CommonAssetSelector.IsMandatory, CommonAssetSorter.TOCAssetSorter, installStrategy);
			installation.SetIsRequired(true);
			installation.SetDownloadPriority(0.5f);
			object startedSender = null, progressSender = null, finishedSender = null;
			// Starts at -1 so the assertion of 0 shows that the progress handler ran.
			double percentage = -1;
			installation.OnStarted += (sender, e) => startedSender = sender;
			installation.OnProgress += (sender, e) => { progressSender = sender; percentage = e.Progress.PercentageComplete; };
			installation.OnFinished += (sender, e) => finishedSender = sender;

			// Raises the events in install order: started, ready for download, progress, finished.
			Raise(installation, typeof(Installation), "_OnStartedFunction", "mWeakGCHandle", (IntPtr)0x102);
			Raise(installStrategy, typeof(InstallationStrategy), "_InstallationStrategy_OnReadyForDownloadFunction", "mWeakHandle", (IntPtr)0x103);
			Raise(installation, typeof(Installation), "_Installation_OnProgressFunction", "mWeakGCHandle", (IntPtr)0x104);
			Raise(installation, typeof(Installation), "_OnFinishedFunction", "mWeakGCHandle", (IntPtr)0x105);
			manager.Update();
			manager.Terminate();

			Assert.Equal(1, installStrategy.ReadyForDownload);
			Assert.Same(installation, startedSender);
			Assert.Same(installation, progressSender);
			Assert.Same(installation, finishedSender);
			Assert.Equal(0d, percentage);
			installation.Dispose();
		}

		[Fact]
		public void AnAssetSetIsUninstalled()
		{
			using var manager = new AssetManager(new ManagerStrategy());
			Uninstallation uninstallation = manager.CreateUninstallation(CommonAssetSelector.IsOnDemand, null);
			object startedSender = null, finishedSender = null;
			// Starts at Terminating so that asserting None shows the finished handler replaced it.
			CancellationReason reason = CancellationReason.Terminating;
			uninstallation.OnStarted += (sender, e) => startedSender = sender;
			uninstallation.OnFinished += (sender, e) => { finishedSender = sender; reason = e.CancellationReason; };

			Raise(uninstallation, typeof(Uninstallation), "_OnStartedFunction", "mWeakGCHandle", (IntPtr)0x110);
			Raise(uninstallation, typeof(Uninstallation), "_OnFinishedFunction", "mWeakGCHandle", (IntPtr)0x111);

			Assert.Same(uninstallation, startedSender);
			Assert.Same(uninstallation, finishedSender);
			Assert.Equal(CancellationReason.None, reason);
			Assert.False(uninstallation.IsActive);
			uninstallation.Dispose();
		}

		[Fact]
		public void ProgressEventDataReleasesEveryProgressItHandsOutAndItselfEvenWhenAHandlerThrows()
		{
			using var manager = new AssetManager(new ManagerStrategy());
			Installation installation = manager.CreateInstallation(SchedulingPolicy.PushFront, CommonAssetSelector.All, null, new DefaultInstallationStrategy());
			AssetSetInstallationProgress first = null, second = null;
			Installation.ProgressEventData eventData = null;
			installation.OnProgress += (sender, e) =>
			{
				eventData = e;
				// Each read of e.Progress hands out a new Progress and disposes the one before it,
				// so first is already disposed once second has been read.
				first = e.Progress;
				second = e.Progress;
				Assert.True((bool)Field(first, typeof(Progress), "disposed"));
				Assert.False((bool)Field(second, typeof(Progress), "disposed"));
				throw new InvalidOperationException("handler fails");
			};

			// The handler's exception arrives wrapped, because Raise calls the callback through
			// DynamicInvoke.
			var thrown = Assert.Throws<TargetInvocationException>(() => Raise(installation, typeof(Installation), "_Installation_OnProgressFunction", "mWeakGCHandle", (IntPtr)0x120));

			Assert.IsType<InvalidOperationException>(thrown.InnerException);
			// Although the handler threw, the last Progress handed out and the event data's inner
			// mImpl are both disposed once the callback returns.
			Assert.True((bool)Field(second, typeof(Progress), "disposed"));
			object impl = Field(eventData, typeof(Installation.ProgressEventData), "mImpl");
			Assert.True((bool)Field(impl, impl.GetType(), "disposed"));
			installation.Dispose();
		}
	}
}
