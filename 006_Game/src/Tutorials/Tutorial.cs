using System;

namespace Game.Tutorials
{
    /// <summary>
    /// A tutorial run as its steps in order, under its booter's TutorialID: it completes when the
    /// last step has finished (at once when it has no steps).
    /// </summary>
    public class Tutorial : ITutorial
    {
        readonly TutorialStep[] steps;
        int stepIndex = -1;

        public Tutorial(Booter booter, TutorialStep[] steps)
        {
            TutorialID = booter.TutorialID;
            this.steps = steps;
        }

        public string TutorialID { get; }

        public bool IsCompleted { get; private set; }

        public event EventHandler FinishedCompleting;
        public event EventHandler FinishedCancelling;

        /// <summary>
        /// Starts the first step; a running or completed tutorial is not started again.
        /// </summary>
        public void Start()
        {
            if (stepIndex < 0 && !IsCompleted)
            {
                StartStep(0);
            }
        }

        /// <summary>
        /// Stops a running tutorial: a step that finishes later no longer moves it on.
        /// </summary>
        public void Cancel()
        {
            if (stepIndex >= 0 && !IsCompleted)
            {
                stepIndex = -1;
                FinishedCancelling?.Invoke(this, EventArgs.Empty);
            }
        }

        void StartStep(int index)
        {
            stepIndex = index;
            if (index == steps.Length)
            {
                IsCompleted = true;
                FinishedCompleting?.Invoke(this, EventArgs.Empty);
                return;
            }

            steps[index].Start(() =>
            {
                if (stepIndex == index)
                {
                    StartStep(index + 1);
                }
            });
        }
    }
}
