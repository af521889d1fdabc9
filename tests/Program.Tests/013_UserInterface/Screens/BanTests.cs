/*
 * The test points the platform's customer-care entry at a local counting callback and runs the
 * started program. It shows the ban screen through its stage handler and taps its button, then
 * restores the entry and checks the count.
 */
using System;
using System.Runtime.InteropServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Program.Tests.OnlineServices;
using Program.Tests.Physics;
using UserInterface.Components;
using UserInterface.Screens;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The ban screen shows the message it was opened with once it is on the stage, and its
	/// customer-care button opens the services' customer care.
	/// </summary>
	[Collection("Start")]
	public class BanTests
	{
		public BanTests()
		{
			Stubs.NativeStandIn.Map(typeof(Textfield).Assembly);
		}

		sealed class ShownBan : Ban
		{
			public ShownBan(string message) : base(message) { }

			public void Show() => OnAddedToStage(this, EventArgs.Empty);
		}

		/// <summary>
		/// Static so the unmanaged callback can count; reset at the start of the test.
		/// </summary>
		static int customerCareShown;

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvCdecl) })]
		static void ShowCustomerCare(IntPtr self) => customerCareShown++;

		[Fact]
		public unsafe void AddedToStageShowsTheBanMessageAndTheCustomerCareButtonOpensCustomerCare()
		{
			customerCareShown = 0;
			// The callback's address replaces the native customer-care entry for the run; the
			// finally block sets it back to zero.
			StandInOverrides.Set("CaptainPlanet_InGameBrowser_ShowCustomerCare", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, void>)&ShowCustomerCare);
			try
			{
				StartedProgram.Run(System.IO.Path.GetTempPath(), application =>
				{
					var ban = new ShownBan("Suspended until 2027-01-01") { textDesc = new Textfield(), btnCustomerCare = new UIButton() };

					ban.Show();
					Assert.Equal("Suspended until 2027-01-01", ban.textDesc.Text);

					ban.btnCustomerCare.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));
				});
			}
			finally
			{
				StandInOverrides.Set("CaptainPlanet_InGameBrowser_ShowCustomerCare", IntPtr.Zero);
			}

			// Checked after the run returns: one tap, one call.
			Assert.Equal(1, customerCareShown);
		}
	}
}
