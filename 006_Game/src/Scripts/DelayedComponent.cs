using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// This component handles a simple delay. 
    /// </summary>
    public abstract class DelayedComponent : Component
    {
        bool isDelayEnded;

        /// <summary>
        /// Subclasses supply what happens once the delay has run out.
        /// </summary>
        protected abstract void OnDelayEnded();

        /// <summary>
        /// IsInitialized and Delay are set-only from outside; only this class reads them back.
        /// </summary>
        public bool IsInitialized { private get; set; }

        public Time Delay { private get; set; }

        /// <summary>
        /// Starts the delay as it is set.
        /// </summary>
        public void Init()
        {
            this.isDelayEnded = false;
            this.IsInitialized = true;
        }

        /// <param name="delay">Delay</param>
        public void Init(Time delay)
        {
            this.Delay = delay;
            this.Init();
        }

        /// <summary>
        /// Counts the delay down by each frame's time once started; when it has run out,
        /// OnDelayEnded runs, once.
        /// </summary>
        public override void OnUpdate()
        {
            if (!this.IsInitialized || this.isDelayEnded)
                return;

            this.Delay = (float)this.Delay - (float)Time.DeltaTime;
            if ((float)this.Delay > 0f)
                return;

            this.isDelayEnded = true;
            this.OnDelayEnded();
        }
    }
}
