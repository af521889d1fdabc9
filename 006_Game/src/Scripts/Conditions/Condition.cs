/*
 * Base for a goal measured as progress toward a target. Subclasses set Progress, which is clamped
 * to 0..TargetAmount. Reaching the target marks the condition fulfilled and raises
 * ConditionChanged for listeners such as ConditionHandler, which combines several conditions.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Scripts.Conditions
{
    public abstract class Condition : Component
    {
        protected const string kConfigCategory = "Config";
        /// <summary>
        /// Latches: once true, the Fulfilled setter ignores every later value.
        /// </summary>
        private bool fullFilled;
        private Pint progress = new Pint();
        private Pint targetAmount = new Pint();

        public bool Fulfilled
        {
            get { return fullFilled; }
            // ConditionChanged fires on each set made while the condition is not yet fulfilled,
            // including the set that fulfills it, and never after that.
            private set
            {
                if (!fullFilled)
                {
                    fullFilled = value;

                    if (ConditionChanged != null)
                    {
                        ConditionChanged();
                    }
                }
            }
        }

        public int Progress
        {
            get { return progress; }
            protected set
            {
                // With a target of 10, setting 12 stores 10 and fulfills the condition, and
                // setting -3 stores 0. With a target of 0, any set fulfills it.
                progress.Set(Math.Min(Math.Max(value, 0), targetAmount));
                Fulfilled = progress >= targetAmount;
            }
        }

        [Category(kConfigCategory)]
        public int TargetAmount
        {
            get { return targetAmount; }
            set { targetAmount.Set(value); }
        }

        public event Action ConditionChanged;

        internal void ForceFulfill()
        {
            // Bypasses the clamp and sets progress straight to the target.
            progress.Set(targetAmount);
            Fulfilled = true;
        }
    }
}
