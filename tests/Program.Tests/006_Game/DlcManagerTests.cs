using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Game;
using Ixtarex.Engine;
using Manhattan;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// G49: the DLC manager, a system the start creates, makes the asset installer (L18) with its
	/// DLC strategy, advances it on update and hears the installer's initialization through the
	/// strategy. The stand-in raises no event, so the strategy's native callback is called here
	/// with the weak handle native code passes back.
	/// </summary>
	public class DlcManagerTests
	{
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
		public void G49_TheStartCreatesTheDlcManagerWithItsInstallerWhoseInitializationItHears()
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
	}
}
