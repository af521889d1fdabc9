using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Components
{
    /// <summary>
    /// The base of the game's progress bars: a value between 0 and MaxValue shown as the fill of
    /// the engine's progress bar.
    /// </summary>
    public class UIProgressBar : ProgressBar, IFastAccess
    {
        private float currentValue;
        private float maxValue = 100f;

        public float CurrentValue
        {
            get { return currentValue; }
            set
            {
                currentValue = value;
                this.Value = maxValue > 0f ? currentValue / maxValue : 0f;
                this.OnCurrentValueChanged();
            }
        }

        public float MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }

        protected virtual void OnCurrentValueChanged()
        {
        }
    }
}
