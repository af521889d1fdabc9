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

        public void Init()
        {
        }

        /// <param name="delay">Delay</param>
        public void Init(Time delay)
        {
        }

        public override void OnUpdate()
        {
        }
    }
}
