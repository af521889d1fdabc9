using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Game.Scripts.Events;
using Game.SideProgress.BattlePass;
using Game.Tracking;
using Ixtarex.CaptainPlanet;
using Game.Components;
using Game.Items;
using Game.Localization;
using Game.Online;
using Ixtarex.Engine.UI.Flash.Display;
using Manhattan;
using UserInterface.MovieClips;
using UserInterface.Components;
using UserInterface.Screens;
using UserInterface.Utils;

namespace UserInterface.Tutorials
{
	/// <summary> Tutorial class for battle pass event. </summary>
	public class BattlePassEventTutorial : TutorialBase<BattlePassEventTutorial.Step>
	{
		Game.Scripts.Events.EventManager eventManager;
		/// <summary>
		/// Static, so these three values are shared by every instance and remain after a tutorial
		/// stops; a new run sees whatever was last written.
		/// </summary>
		internal static bool hasAnyUnclaimedRewards;
		/// <summary>
		/// Written with its full namespace because BattlePass names both an imported namespace and
		/// the menu type used below.
		/// </summary>
		internal static Game.SideProgress.BattlePass.BattlePassType battlePassType;
		internal static string eventID;
		MainMenu mainMenu;
		EventMain eventMenu;
		BattlePass battlePassMenu;
		/// <summary>
		/// Only the first reward tier is held, not the whole track.
		/// </summary>
		MovieClips.BattlePassTier firstRewardTier;
		UIButton buttonToClaim;
		InputBlockScope inputBlock;
		DownloadContent dlcPopup;

		/// <summary> Unique ID of the tutorial. </summary>
		public override string ID { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary> Steps of the tutorial. </summary>
		public enum Step
		{
			/// <summary>
			/// Members take implicit values in declaration order, so WaitForStart is default(Step)
			/// and inserting a member shifts every later value.
			/// </summary>
			WaitForStart,
			WaitForEventButton,
			ShowTapOnEventButton,
			WaitForOpeningEvent,
			ShowJoiningMessage,
			WaitForOpeningBattlePass,
			WaitForScrolling,
			WaitForButton,
			ShowTapOnReward,
			WaitForClosing,
			ShowInformation,
			/// <summary>
			/// Finished is declared last and so holds the highest value.
			/// </summary>
			Finished
		}

		/// <summary> Starts the tutorial. </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnStart() {}

		/// <summary> Stops the tutorial. </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnStop() {}

		/// <summary> Handles the BattlePassEventChanged event of the Game.Scripts.Events.EventManager. </summary>
		/// <param name="sender"> The object that triggered the event </param>
		/// <param name="e"> Event arguments </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnBattlePassEventChanged(object sender, EventArgs e) {}

		/// <summary> Starts the specified step. </summary>
		/// <param name="step"> The step that starts </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void StartStep(Step step) {}

		/// <summary> Ends the specified step. </summary>
		/// <param name="step"> The step to end </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void EndStep(Step step) {}

		/// <summary> Handles the DLCPopupShown event of the DownloadContent. </summary>
		/// <param name="obj"> List of installations to download. </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void DLCPopupShown(IEnumerable<Installation> obj) {}

		/// <summary> Handles the DLCPopupClosed event of the DownloadContent popup. </summary>
		/// <param name="sender"> The object that triggered the event </param>
		/// <param name="e"> Event arguments </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void DLCPopupClosed(object sender, EventArgs e) {}

		/// <summary> Handles the EasyOnline.ConnectionStatusChanged event. </summary>
		/// <param name="obj"> The new connection status </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void EasyOnline_OnConnectionStatusChanged(EasyOnlineComponent.EConnectionStatus obj) {}

		/// <summary> Cancel tutorial if battle pass is ended before completing this tutorial. </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void MayCancelTutorial() {}

		/// <summary> Implements TutorialTracking. </summary>
		/// <param name="progress"> Step from the tutorial </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void TrackProgress(GameTrackingComponent.TutorialProgress progress) {}

		/// <summary> Conditions for the tutorial. </summary>
		/// <remarks> Show only after some events are finished (only 1 is active at the same time). </remarks>
		public class Condition : TutorialCondition
		{
			/// <summary> Registers to get notifications for needed events. </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override void RegisterEvents()
			{
			}

			/// <summary> Unregisters to stop getting events. </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override void UnregisterEvents()
			{
			}

			/// <summary> Remove the event when the main menu is shown. </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			void OnMainMenuButtonsShown() {}

			/// <summary> Handles the BattlePassEventStartedShown event </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			void OnBattlePassEventStartedShown() {}

			/// <summary> Handles the BattlePassEventStartedClosed event </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			void OnBattlePassEventStartedClosed() {}

			/// <summary> First condition fulfilled, delay setting the second condition. </summary>
			/// <param name="battlePassData"> Data for the Battle pass. </param>
			[MethodImpl(MethodImplOptions.NoInlining)]
			void MayFulfill(BattlePassDataProvider battlePassData) {}

			/// <summary> May fulfill the condition. </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			void Fulfill() {}
		}
	}
}
