/*
 * Drives a fullscreen camera shake from the character's animator events. OnStart caches the
 * FullscreenCameraShake on the same game object and OnStop clears it, so events are expected
 * between those two calls. A start-clip event starts the shake for the shake animation's length
 * divided by shakeTimeScale, and an end-clip event ends it. Both paths first log a warning when
 * that length is zero or negative, then carry on regardless.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Game.Components;
using Ixtarex.Aspects;

namespace Game.Characters.Animators.Decoration
{
	[ComponentAttribute ("Animations/CharacterAnimationControllerDecorators/CameraShaker", false)]
	public class CameraShaker : Decorator, IFastAccess
	{
		private string startClipName;

		private string endClipName;

		private string shakeClipName;

		private float shakeTimeScale;

		public string StartClipName
		{
			set
			{
				startClipName = value;
			}
		}

		public string EndClipName
		{
			set
			{
				endClipName = value;
			}
		}

		public string ShakeClipName
		{
			set
			{
				shakeClipName = value;
			}
		}

		public float ShakeTimeScale
		{
			set
			{
				shakeTimeScale = value;
			}
		}

		private FullscreenCameraShake cameraShake;

		public override void OnStart ()
		{
			base.OnStart ();

			cameraShake = GameObject.GetComponent<FullscreenCameraShake> ();
		}

		public override void OnStop ()
		{
			base.OnStop ();

			cameraShake = null;
		}

		public override void Animator_EventHandlers (object sender, AnimatorEventArgs eventArgs)
		{
			var triggerClip = eventArgs.ClipName;

			// The start and end checks are independent, so if both names equal the same clip, one
			// event starts the shake and then ends it at once.
			var isStartClip = triggerClip == startClipName;
			if (isStartClip)
			{
				Validate ();
				// Example: a length of 2 with shakeTimeScale 0.5 gives a shake time of 4; a scale
				// above 1 shortens the shake.
				var time = cameraShake.ShakeAnimationLength / shakeTimeScale;
				cameraShake.StartCameraShake (time);
			}

			var isEndClip = triggerClip == endClipName;
			if (isEndClip)
			{
				Validate ();
				cameraShake.EndCameraShake ();
			}
		}

		private void Validate ()
		{
			// Only logs; it neither throws nor stops the caller from going on to start or end the
			// shake.
			var durationIsIncorrect = cameraShake.ShakeAnimationLength <= 0;
			if (durationIsIncorrect)
			{
				Log.Warning (GetType () + ": The shake animation length is less than or equal to 0.");
			}
		}

		public CameraShaker()
		{
			InitFastAccess();
		}

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// The token picks the field and only level 0 writes it; any other token or level is
			// ignored.
			switch (token)
			{
				case 798:
					{
						switch (level)
						{
							case 0:
								startClipName = (string)value;
								break;
						}
						break;
					}
				case 799:
					{
						switch (level)
						{
							case 0:
								endClipName = (string)value;
								break;
						}
						break;
					}
				case 800:
					{
						switch (level)
						{
							case 0:
								shakeClipName = (string)value;
								break;
						}
						break;
					}
				case 801:
					{
						switch (level)
						{
							case 0:
								shakeTimeScale = (float)value;
								break;
						}
						break;
					}
			}
		}


		static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
