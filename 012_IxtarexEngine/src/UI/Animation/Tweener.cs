namespace Ixtarex.Engine.UI.Animation
{
	/// <summary>
	/// The tweens of one display object: each TweenProperties added plays a tween of the object over
	/// the properties' duration.
	/// </summary>
	public class Tweener
	{
		private readonly object target;

		public Tweener(object target)
		{
			this.target = target;
		}

		public Tween AddTween(TweenProperties properties)
		{
			var tween = new Tween(target, properties.duration, properties);
			tween.Play();
			return tween;
		}

		public void RemoveTweens()
		{
			Tween.RemoveTweens(target);
		}
	}
}
