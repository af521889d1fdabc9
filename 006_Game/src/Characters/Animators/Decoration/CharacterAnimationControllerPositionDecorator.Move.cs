using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Game.Utils;

namespace Game.Characters.Animators.Decoration
{
	/// <summary>
	/// The half that moves the character: an OFFSET notification eases the character's offset
	/// from the one it has to the given one over the duration, so a zero offset brings it back to
	/// where it stood.
	/// </summary>
	internal partial class CharacterAnimationControllerPositionDecorator
	{
		private enum characterOffset
		{
			OFFSET
		}

		private Vector3 offset;

		private Vector3 offsetFrom;

		private Vector3 offsetTo;

		private EaseHelper offsetEase;

		private void SendNotification (characterOffset notification, Vector3 position, Time duration, EaseHelper.Direction direction, EaseHelper.BaseFunction baseFunction)
		{
			offsetFrom = offset;
			offsetTo = position;
			offsetEase = new EaseHelper ();
			offsetEase.TryAdd (Time.Zero, duration, baseFunction, direction);
		}

		public override void OnUpdate ()
		{
			base.OnUpdate ();

			if (offsetEase == null)
				return;

			Time now = TimerUtils.Time;
			Vector3 next = Vector3.Lerp (offsetFrom, offsetTo, offsetEase.EaseFunction (now));
			GameObject.LocalPosition += next - offset;
			offset = next;
			if (offsetEase.IsFinished (now))
				offsetEase = null;
		}
	}
}
