using System.Collections.Generic;
using System.Linq;
using Game.Utils.Transitioning;
using Ixtarex.Engine;

namespace Game.Scripts.TenLevelChallengePianoFeature
{
	/// <summary>
	/// Runs the animations a transitioning component builds from its settings: the property of the
	/// target's transform that Key names goes through the nodes' values, evenly, over the duration,
	/// once the delay and the start time have passed.
	/// </summary>
	public class AnimationService
	{
		private readonly List<Floater> animations = new List<Floater>();

		public void Build(PositionTransitioningSettings settings, Time startTime)
		{
			Build(settings.AnimatedObject, settings.Key, settings.Nodes.Select(node => node.Value).ToList(), settings.Duration, settings.StartDelay + startTime);
		}

		public void Build(ScaleTransitioningSettings settings, Time startTime)
		{
			Build(settings.AnimatedObject, settings.Key, settings.Nodes.Select(node => node.Value).ToList(), settings.Duration, settings.StartDelay + startTime);
		}

		/// <summary>
		/// Stops every animation built so far, where it stands.
		/// </summary>
		public void RemoveAll()
		{
			foreach (var animation in animations)
				animation.Stop();
			animations.Clear();
		}

		private void Build(GameObject target, string key, List<Vector3> values, float duration, float delay)
		{
			var property = typeof(Transform).GetProperty(key);
			if (target == null || property == null || values.Count == 0)
				return;

			// The clock runs from zero through the delay and the duration; each tick sets the value
			// of the path at that point.
			var animation = Floater.ToValue(0f, delay + duration, delay + duration).Target(target, (owner, time) =>
			{
				float ratio = duration > 0f ? System.Math.Clamp((time - delay) / duration, 0f, 1f) : 1f;
				float position = ratio * (values.Count - 1);
				int index = System.Math.Min((int)position, values.Count - 1);
				var value = index + 1 < values.Count ? Vector3.Lerp(values[index], values[index + 1], position - index) : values[index];
				property.SetValue(owner.Transform, value);
			});
			animations.Add(animation);
		}
	}
}
