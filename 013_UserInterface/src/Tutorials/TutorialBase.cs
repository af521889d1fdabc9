using System;
using Game.Tutorials;

namespace UserInterface.Tutorials
{
	/// <summary>
	/// A tutorial run as a sequence of steps. TStep is the tutorial's own Step enum: a run starts
	/// in default(TStep) and completes when it has gone through the enum's last value (Finished).
	/// TutorialManager builds it through its booter, starts it and listens for the finished events.
	/// </summary>
	public abstract class TutorialBase<TStep> : ITutorial
		where TStep : struct, Enum
	{
		static readonly TStep[] kSteps = (TStep[])Enum.GetValues(typeof(TStep));

		int stepIndex = -1;

		/// <summary>
		/// Unique ID of the tutorial; TutorialManager records it as trained once the tutorial completes.
		/// </summary>
		public abstract string ID { get; }

		public string TutorialID => ID;

		public bool IsCompleted { get; private set; }

		public bool IsRunning => stepIndex >= 0;

		public TStep CurrentStep => IsRunning ? kSteps[stepIndex] : default(TStep);

		/// <summary>
		/// The step declared after the current one; the last step is its own next step.
		/// </summary>
		public TStep NextStep => kSteps[Math.Min(Math.Max(stepIndex, 0) + 1, kSteps.Length - 1)];

		public event EventHandler FinishedCompleting;
		public event EventHandler FinishedCancelling;

		/// <summary>
		/// The running tutorial, as the step conditions name it.
		/// </summary>
		protected TutorialBase<TStep> tutorial => this;

		protected abstract void StartStep(TStep step);

		protected abstract void EndStep(TStep step);

		protected virtual void OnStart()
		{
		}

		protected virtual void OnStop()
		{
		}

		public virtual void OnAppFocusLost()
		{
		}

		/// <summary>
		/// Called when the tutorial is cancelled before it completes.
		/// </summary>
		protected virtual void SkipTutorial()
		{
		}

		/// <summary>
		/// Starts the first step. A running or completed tutorial is not started again.
		/// </summary>
		public void Start()
		{
			if (IsRunning || IsCompleted)
			{
				return;
			}

			OnStart();
			stepIndex = 0;
			StartStep(kSteps[0]);
		}

		/// <summary>
		/// Ends the current step and starts the given one. Reaching the last step completes the tutorial.
		/// </summary>
		public void JumpNow(TStep step)
		{
			if (!IsRunning)
			{
				return;
			}

			EndStep(kSteps[stepIndex]);
			stepIndex = Array.IndexOf(kSteps, step);
			StartStep(step);

			if (stepIndex == kSteps.Length - 1)
			{
				Finish(true);
			}
		}

		/// <summary>
		/// Goes on to the step declared after the current one (the handlers of a step's tap or
		/// wait call it).
		/// </summary>
		protected void Advance()
		{
			JumpNow(NextStep);
		}

		/// <summary>
		/// Ends the tutorial where it stands, without completing it.
		/// </summary>
		public void Stop()
		{
			if (IsRunning)
			{
				EndStep(kSteps[stepIndex]);
				Finish(false);
			}
		}

		public void Cancel()
		{
			if (IsCompleted)
			{
				return;
			}

			SkipTutorial();
			Stop();
		}

		void Finish(bool completed)
		{
			if (completed)
			{
				EndStep(kSteps[stepIndex]);
			}

			stepIndex = -1;
			IsCompleted = completed;
			OnStop();

			var handler = completed ? FinishedCompleting : FinishedCancelling;
			handler?.Invoke(this, EventArgs.Empty);
		}
	}
}
