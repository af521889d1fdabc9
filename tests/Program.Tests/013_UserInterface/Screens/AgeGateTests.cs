/*
 * The gate tests build a subclass whose panels hold bare controls, put it on the stage by calling
 * its handlers, and tap buttons by dispatching touch taps. The consent tests run the started
 * program with the consent platform's native calls pointed at local callbacks through the override
 * table. Each call is recorded in a shared list, and the entries are restored in a finally block,
 * so the list and counters are checked only after the program returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Program.Tests.OnlineServices;
using Program.Tests.Physics;
using Xunit;
using UserInterface.Screens;
using UserInterface.MovieClips;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.CaptainPlanet;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The age gate opens on the age entry, moves on to the gender once a number is typed, and then
	/// reports the age and gender and asks for consent; asked for the consent alone, it opens on it.
	/// </summary>
	[Collection("Start")]
	public class AgeGateTests
	{
		public AgeGateTests()
		{
			Stubs.NativeStandIn.Map(typeof(Textfield).Assembly);
		}

		/// <summary>
		/// Gives every panel the controls its handlers use. The flag passed to the base chooses
		/// whether the gate asks for consent alone.
		/// </summary>
		sealed class ShownAgeGate : AgeGate
		{
			public ShownAgeGate(bool showOnlyCMP = false) : base(showOnlyCMP)
			{
				numbersPanel = new AgeGateNumbersPanel { textAge = new Textfield(), btnAccept = new UIButton() };
				genderPanel = new AgeGateGenderPanel
				{
					maleButton = new AgeGateCheckBox(), femaleButton = new AgeGateCheckBox(), btnAccept = new UIButton(),
					privacyPolicy = new AgeGateLink(), termsOfUse = new AgeGateLink(), EULA = new AgeGateLink(), cookiesPolicy = new AgeGateLink(),
				};
				consentPanel = new AgeGateConsentPanel { btnAccept = new UIButton(), btnLearnMore = new UIButton(), btnDecline = new UIButton() };
				googlePanel = new AgeGateGooglePanel { btnClose = new UIButton(), btnPrivacyPolicy = new UIButton(), btnAcceptAndPlay = new UIButton() };
			}

			/// <summary>
			/// Puts the gate on the stage through its handler, then adds the focused listeners that
			/// the taps below rely on.
			/// </summary>
			public void ShowAndFocus()
			{
				OnAddedToStage(this, EventArgs.Empty);
				AddFocusedListeners();
			}
		}

		static void Tap(UIButton button) => button.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));

		[Fact]
		public void AgeThenGenderAreAcceptedBeforeTheConsentIsAsked()
		{
			var gate = new ShownAgeGate();
			(int age, CaptainPlanet.Gender gender)? accepted = null;
			gate.OnAccepted += (age, gender) => accepted = (age, gender);
			gate.ShowAndFocus();
			Assert.True(gate.numbersPanel.Visible);
			Assert.False(gate.genderPanel.Visible);

			// With no age typed, accept keeps the gate on the age entry.
			Tap(gate.numbersPanel.btnAccept);
			Assert.True(gate.numbersPanel.Visible);

			gate.numbersPanel.textAge.Text = "15";
			Tap(gate.numbersPanel.btnAccept);
			Assert.False(gate.numbersPanel.Visible);
			Assert.True(gate.genderPanel.Visible);
			Assert.Null(accepted);

			// Checking the female box and accepting reports age 15 and Female, then switches to
			// the consent panel.
			gate.genderPanel.femaleButton.Checked = true;
			Tap(gate.genderPanel.btnAccept);

			Assert.Equal((15, CaptainPlanet.Gender.Female), accepted);
			Assert.False(gate.genderPanel.Visible);
			Assert.True(gate.consentPanel.Visible);
		}

		[Fact]
		public void AGateForTheConsentAloneOpensOnTheConsent()
		{
			var gate = new ShownAgeGate(showOnlyCMP: true);

			gate.ShowAndFocus();

			Assert.True(gate.consentPanel.Visible);
			Assert.False(gate.numbersPanel.Visible);
		}

		/// <summary>
		/// Static because the unmanaged callbacks below must be static and can't capture test
		/// state; each test clears it first.
		/// </summary>
		static readonly List<string> consent = new List<string>();

		/// <summary>
		/// Marked for unmanaged callers with the C calling convention, so its address can be taken
		/// as a native function pointer.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvCdecl) })]
		static void AgreeToAll(IntPtr self) => consent.Add("agree");

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvCdecl) })]
		static void DisagreeToAll(IntPtr self) => consent.Add("disagree");

		/// <summary>
		/// The consent's decline tells the consent platform the player disagrees to all and
		/// reports no consent; its accept agrees to all and reports it.
		/// </summary>
		[Fact]
		public unsafe void TheConsentsDeclineDisagreesToAllAndItsAcceptAgreesAndIsReported()
		{
			consent.Clear();
			int accepted = 0;
			// The callbacks' addresses are registered under the platform's entry names, so the
			// gate's calls land in the shared list.
			StandInOverrides.Set("CaptainPlanet_CMP_SetUserAgreeToAll", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, void>)&AgreeToAll);
			StandInOverrides.Set("CaptainPlanet_CMP_SetUserDisagreeToAll", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, void>)&DisagreeToAll);
			try
			{
				StartedProgram.Run(System.IO.Path.GetTempPath(), application =>
				{
					var gate = new ShownAgeGate(showOnlyCMP: true);
					gate.OnCMPAccepted += () => accepted++;
					gate.ShowAndFocus();

					Tap(gate.consentPanel.btnDecline);
					Assert.Equal(0, accepted);
					Tap(gate.consentPanel.btnAccept);
				});
			}
			finally
			{
				// Zero clears the entries even if the run throws, so later tests don't call these
				// callbacks.
				StandInOverrides.Set("CaptainPlanet_CMP_SetUserAgreeToAll", IntPtr.Zero);
				StandInOverrides.Set("CaptainPlanet_CMP_SetUserDisagreeToAll", IntPtr.Zero);
			}

			// Decline then accept gives disagree then agree, and only the accept raised
			// OnCMPAccepted.
			Assert.Equal(new[] { "disagree", "agree" }, consent);
			Assert.Equal(1, accepted);
		}
			/// <summary>
		/// The google panel offered with a close button is left by it without consent; offered
		/// without one, its accept agrees to all, is reported and closes the gate.
		/// </summary>
		[Fact]
		public unsafe void TheGooglePanelIsLeftByItsCloseOrByAcceptingAndPlaying()
		{
			consent.Clear();
			int accepted = 0;
			StandInOverrides.Set("CaptainPlanet_CMP_SetUserAgreeToAll", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, void>)&AgreeToAll);
			try
			{
				StartedProgram.Run(System.IO.Path.GetTempPath(), application =>
				{
					// Giving the gate a parent makes closing visible as the gate's Parent turning
					// null.
					var holder = new UIMenu();
					var closed = new ShownAgeGate(showOnlyCMP: true);
					holder.AddChild(closed);
					closed.OnCMPAccepted += () => accepted++;
					closed.ShowAndFocus();
					closed.ShowPanel(AgeGate.AgeGatePanels.googleWithClose);
					// Close removes the gate without calling the agree entry or raising
					// acceptance.
					Tap(closed.googlePanel.btnClose);
					Assert.Null(closed.Parent);
					Assert.Equal(0, accepted);

					var gate = new ShownAgeGate(showOnlyCMP: true);
					holder.AddChild(gate);
					gate.OnCMPAccepted += () => accepted++;
					gate.ShowAndFocus();
					gate.ShowPanel(AgeGate.AgeGatePanels.googleWithoutClose);
					// The close button is hidden in this variant; accept and play agrees, reports
					// and removes the gate.
					Assert.False(gate.googlePanel.btnClose.Visible);
					Tap(gate.googlePanel.btnAcceptAndPlay);
					Assert.Null(gate.Parent);
				});
			}
			finally
			{
				StandInOverrides.Set("CaptainPlanet_CMP_SetUserAgreeToAll", IntPtr.Zero);
			}

			// A single agree shows that the closed gate never reached the consent platform.
			Assert.Equal(new[] { "agree" }, consent);
			Assert.Equal(1, accepted);
		}
	}
}
