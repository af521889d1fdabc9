/*
 * A progress bar whose text field shows the current value as a whole-number percentage of
 * MaxValue. StartAutoIncreaseValue starts a chain of calls, each waiting delayIncrease
 * milliseconds before adding 1. The wait grows by 3 ms each step, and the chain stops at maxValue
 * or once CanSetValue is false. SetValuePerSecond sets CanSetValue to false to end that chain,
 * then counts up in steps of 1 every 5 ms until it reaches the given value.
 */
using System;
using System.Threading.Tasks;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;

namespace UserInterface.Components
{
    public class LoadingProgressBar: UIProgressBar
    {
        public Textfield tf;
        private float maxValue = 0;
        private int baseDelayIncrease = 5;
        private int delayIncrease = 5;
        public bool CanSetValue = true;

        public LoadingProgressBar()
        {
        }

        public void SetMaxValue(float value)
        {
            // The local copy caps the auto-increase loop; the base MaxValue is used for the
            // percentage.
            maxValue = value;
            MaxValue = value;
        }

        /// <summary>
        /// Sets the first wait of the auto-increase loop; each later step still adds 3 ms.
        /// </summary>
        public void SetIncreaseDuration(int miliSecond)
        {
            baseDelayIncrease = delayIncrease = miliSecond;
        }

        public void StartAutoIncreaseValue()
        {
            Log.Info(string.Format("LOADING ... {0}", CurrentValue));
            AutoIncreaseValue();
        }

        async void AutoIncreaseValue()
        {
            // When CanSetValue is false the wait is skipped and the check below ends the chain at
            // once.
            if(CanSetValue == true) await Task.Delay(delayIncrease);
            
            if (CurrentValue >= maxValue || CanSetValue == false)
                return;

            CurrentValue++;
            // Starting from 5 ms, the waits are 5, 8, 11 and so on, so step n waits 5 + 3(n − 1)
            // ms.
            delayIncrease += 3;

            Log.Debug(typeof(LoadingProgressBar).Name, "Auto Increase " + CurrentValue + " For " + delayIncrease);
            // Not awaited; each call starts the next one, and the chain ends only through the
            // return above.
            AutoIncreaseValue();
        }

        async Task SetValuePerSecond(float value)
        {
            Log.Info(string.Format("SAVE DATA : {0}", value));
            // Clearing this flag stops the auto-increase chain at its next check, so the two
            // counters do not both add to CurrentValue.
            CanSetValue = false;
            while(CurrentValue < value)
            {
                CurrentValue++;
                await Task.Delay(5);
            }
        }

        protected override void OnCurrentValueChanged()
        {
            // tf must be assigned before the value changes. For a CurrentValue of 30 and a
            // MaxValue of 120, percent is 25 and the field shows "25".
            float percent = CurrentValue / MaxValue * 100;

            tf.HtmlText = percent.ToString("0");
        }
    }
}
