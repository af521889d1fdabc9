using System;
using Ixtarex.Engine;
using Game.Utils;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    public abstract class ValueByBallColorContainer : Component
    {
        public abstract bool ContainsBallColor(BallColorUtils.BallColor ballColor);

		public abstract object GetValueByBallColor(BallColorUtils.BallColor ballColor);

		/// <summary>
		/// Holds a single listener; assigning replaces any previous one instead of adding to it.
		/// </summary>
		public Action OnContainerChanged { private get; set; }

		/// <summary>
		/// Raised when this container is enabled or disabled.
		/// </summary>
		public event Action OnEnabledChanged;

		public override void OnActivate()
		{
			this.OnEnabledChanged?.Invoke();
		}

		public override void OnDeactivate()
		{
			this.OnEnabledChanged?.Invoke();
		}

		/// <summary>
		/// Raises OnEnabledChanged now, for listeners that need the current state before any change.
		/// </summary>
		public void ForceContructorToCallOnEnabledChanged()
		{
			this.OnEnabledChanged?.Invoke();
		}
    }

    public struct ValueByBallColorPair<T>
    {
        public BallColorUtils.BallColor BallColor { get; set; }
        public T Value { get; set; }
    }
}
