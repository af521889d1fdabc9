/*
 * Runs a background loop that waits for the app's state machine and for patching to complete, then
 * periodically compares the device clock with the game's master timer and passes the result to the
 * scripting UI. Network state changes drive it: going offline cancels the loop, and any other
 * state restarts it through ActiveAntiTimeHack, which the UI retry callback also calls. The loop,
 * postCheck, OnAppResumed and OnDestroy all cancel through the shared cts field, and each restart
 * replaces that field.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Game.Components;
using Game.Tracking;
using Ixtarex.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.Components
{
    [Ixtarex.Engine.ComponentAttribute("Components/AntiTimeHack", false)]
    public partial class AntiTimeHack : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {
		/// <summary>
		/// Pause in milliseconds before each check, used only while the network state is Online.
		/// </summary>
		double _timeStepInMillis;
		public double TimeStepInMillis
		{
			set{
				_timeStepInMillis = value;
			}
		}
		/// <summary>
		/// Largest allowed absolute gap in milliseconds between device time and game time. With
		/// tolerance 5000, device time 100000 and game time 93000, the gap is 7000, which exceeds
		/// 5000 and leads to OnAppMinimized.
		/// </summary>
		double _tolleranceInMillis;
		public double TolleranceInMillis
		{
			set{
				_tolleranceInMillis = value;
			}
		}
		/// <summary>
		/// When false, postCheck cancels the loop after comparing instead of reporting.
		/// </summary>
		bool _pauseWhenInterupted;
		public bool StopWhenInterupted
		{
			set{
				_pauseWhenInterupted = value;
			}
		}

		public string IrisAntiTimeHackConfig {
			get{
				return "0110111111";
			}
		}

		/// <summary>
		/// Cancelling it stops the loop only at its next condition check, not during a sleep.
		/// </summary>
		CancellationTokenSource cts;

        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch(token)
            {
                default: base.SetFastValue(token, level, value); break;
            }
        }

		protected override void OnCreate()
		{
			// The listener null check keeps the observer from being subscribed twice.
			if (this.stateObserver != null && this.stateChangedListener == null)
			{
				this.stateChangedListener = (prev, next) => {
					
					if (next == Game.Network.NetworkState.Offline)
					{
						this.cts?.Cancel();
					}
					else
					{
						this.ActiveAntiTimeHack();
					}
				};

				this.stateObserver.AddObserver(stateChangedListener);
			}
		}

		protected override void OnDestroy()
		{
			if (this.stateObserver != null)
			{
				this.stateObserver.RemoveObserver(this.stateChangedListener);
			}
			this.cts?.Cancel(); //clear task
		}

		void OnGaiaInitialized()
		{
			GlobalScripting.ScriptingUtil.Invoke("UI_RegisterCallback", "CloseAntiTimeHack", (Action<object[]>)(
				(obj) =>
				{
					var GTComp = this.GameObject.GetComponent<GameTrackingComponent>();
					GTComp?.Ui(GameTrackingComponent.UiAction.cancel, GameTrackingComponent.RepeatReason.Technical, null);
					GTComp?.OnAxReportBug();
					App.PatchingSystem.StartPatching();
				}
				));

			GlobalScripting.ScriptingUtil.Invoke("UI_RegisterCallback", "antiTimeHackShowLog", (Action<object[]>)(
				(obj) =>
				{
					// The captured game time is passed as the logout time in later tracking
					// reports.
					this.clientTimeAtLogout = (long)this.TimeManager.MasterTimer.GameTimeMs;
				}
				));

			GlobalScripting.ScriptingUtil.Invoke("UI_RegisterCallback", "antiTimeHackRetry", (Action<object[]>)(
				(obj) =>
				{
					this.ActiveAntiTimeHack();
				}
				));
		}

		async void postCheck()
		{

			var GTComp = this.GameObject.GetComponent<GameTrackingComponent>();
			// Cancels a running loop before the asynchronous Gaia snapshot is awaited.
			if (NeverEndingTask != null)
			{
				this.cts?.Cancel();
			}

			var gaiaSnapshot = await Game.Bootstrapper.GaiaService.GetSnapshot();
			// Without a profile id, nothing is compared or reported.
			if (gaiaSnapshot.ProfileId == null)
			{
				Log.Debug("Gaia not connected or logged in, skipping AntiTimeHack");
				return;
			}

			// Goes back online
			bool toContinue = false;
			if (gaiaSnapshot.ConnectivityStatus == "CONNECTED")
			{
				Log.Debug("Gaia is CONNECTED so continue and not show AntiTimeHack");
				toContinue = true;
			} 
			else 
			{
				Log.Debug("Gaia is NOT CONNECTED so show AntiTimeHack");
			}

			float t;
			float d;
			await Ixtarex.Iris.DeviceTime.GetDeviceTime(out t, out d);
			// Device time arrives in seconds as a float, so it is scaled to milliseconds to match
			// GameTimeMs.
			long deviceTime = (long)(t * 1000);
			long clientTime = (long)this.TimeManager.MasterTimer.GameTimeMs;

			if (Math.Abs (deviceTime - clientTime) > _tolleranceInMillis) {
				OnAppMinimized ();
			} else {
				this.clientTimeAtLogout = (long)this.TimeManager.MasterTimer.GameTimeMs;
				this.GameObject.GetComponentInChildren<LocalizationComponent>()["time_hacking_detected_desc"] = Sprache.Loc.Get("You have been logged\nout due to suspected\ntime cheating.\n\nPlease, go back to the\ngame or you may be\npermanently banned.");
				OnAppResumed();
			}

			// Reporting happens only when pausing is enabled and Gaia is not CONNECTED.
			if (!_pauseWhenInterupted || toContinue == true) {
				Log.Debug ("Parameter StopWhenInterupted is false OR Gaia if CONNECTED so continue");
				if (NeverEndingTask != null)
				{
					this.cts?.Cancel();
				}
			} else {
				Log.Debug ("Show AntiTimeHack");
				long hackedCheatingTime = (long)Math.Abs (deviceTime - clientTime);
				// For example, a gap of 180000 ms gives 180000 * 0.001 / 60 = 3 minutes.
				double hackedCheatingTimeInMinute = (double)(hackedCheatingTime * 0.001 / 60.0);
				Log.Debug ("Time Hack detected." +
					System.Environment.NewLine + "DeviceTime: " + deviceTime +
					System.Environment.NewLine + "ClientTime: " + clientTime +
					System.Environment.NewLine + "HackedCheatingTime: " + hackedCheatingTime + " milliseconds" +
					System.Environment.NewLine + "HackedCheatingTime: " + hackedCheatingTimeInMinute + " minutes");
					GTComp?.OnAxReportLoginHacking(hackedCheatingTime, clientTimeAtLogout, "User_cheating_time");
					// The support callback captures this check's gap and logout time.
					GlobalScripting.ScriptingUtil.Invoke("UI_RegisterCallback", "AntiTimeHackSupport", (Action<object[]>)(
				(obj) =>
				{
					GTComp?.OnAxReportLoginHacking(hackedCheatingTime, clientTimeAtLogout, "Customer_support");
					
				}
				));
			}
		}

		void ActiveAntiTimeHack()
		{

			Log.Debug("[AntiTimeHack.OnCreate] Activating NeverEndingTask");
			// Resolves the network observer on first activation, when it is not yet set.
			if (!HasStateObserver())
			{
				SetFastValue(Tokens.stateObserver, -1, this.Found(typeof (Game.Network.NetworkStateObserver), true));

			}
			// Cancelling the old source before replacing it makes a previous loop exit at its next
			// check.
			this.cts?.Cancel();
			this.cts = new CancellationTokenSource();
			var cancellationToken = this.cts.Token;
			// Polls every millisecond until the App exists with an active state group and patching
			// has completed, then waits ten seconds before the first check.
			NeverEndingTask = Task.Factory.StartNew(() => {
				// Wait for the app before starting anti time hack
				var aapp = this.FindAny(typeof(Game.App)) as Game.App;
				while (aapp == null || (aapp.stateMachine.GetActiveStateGroup() == null))
				{
					Thread.Sleep(1);
					aapp = this.FindAny(typeof(Game.App)) as Game.App;
				}

				//we allow app to load till in game
				while (App.PatchingSystem.CurrentState != Game.Patching.PatchingState.Completed)
				{
					Thread.Sleep(1);
				}

				// Then wait for the time, and check
				Thread.Sleep(10000);
				while(!IsPaused && !cancellationToken.IsCancellationRequested)
				{
					var GTComp = this.GameObject.GetComponent<GameTrackingComponent>();
					if(stateObserver.CurrentState == Game.Network.NetworkState.Online)
					{
						Thread.Sleep(TimeSpan.FromMilliseconds(_timeStepInMillis)); 
						// postCheck is async void and is not awaited, so the loop reports and
						// sleeps again without waiting for it.
						postCheck();
						GTComp?.OnAxReportLoginHacking(0, clientTimeAtLogout, "");
					}
					else
					{
						Log.Debug("Skipping time check");
						// While not Online, the loop only rechecks every ten seconds.
						Thread.Sleep(10000); 
					}
				};
			});
		}

		void OnAppMinimized()
		{

			GlobalScripting.ScriptingUtil.Invoke("OnAntiTimeHackDetected");
		}

		void OnAppResumed()
		{
			GlobalScripting.ScriptingUtil.Invoke("OnAntiTimeHackDetected");
			// A check within tolerance ends the loop, and further checks wait until
			// ActiveAntiTimeHack runs again.
			this.cts?.Cancel(); //clear task
		}

		private Task NeverEndingTask;
	}
}
