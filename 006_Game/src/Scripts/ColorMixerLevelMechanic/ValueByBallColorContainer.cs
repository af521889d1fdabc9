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
    }

    public struct ValueByBallColorPair<T>
    {
        public BallColorUtils.BallColor BallColor { get; set; }
        public T Value { get; set; }
    }
}
