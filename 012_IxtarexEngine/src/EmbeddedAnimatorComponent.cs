using System;
using System.Collections.Generic;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	/// <summary>
	/// An animator that plays the clips embedded in its object's model (a VFX, a character, a UI
	/// movie): one clip at a time, looped or once, at a time scale, paused and resumed. The native
	/// animator reports the clip's events (<see cref="AnimatorEventArgs.ClipEnd"/> when it ends) to
	/// <see cref="BaseAnimatorComponent.EventHandlers"/>, each naming the clip that was playing.
	/// </summary>
	[Component("Animation/Embedded Animator", false)]
	public class EmbeddedAnimatorComponent : BaseAnimatorComponent, IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		private string clip;
		private bool playing;
		private bool paused;
		private bool loop = true;
		private float timeScale = 1f;
		private float elapsed;
		private readonly Dictionary<string, AnimationClipState> clips = new Dictionary<string, AnimationClipState>();
		private Dictionary<string, AnimatorEventHandler> listeners;
		private AnimationEventsTiming? eventsTiming;

		/// <summary>
		/// A clip the animator has played: its name and the seconds it ran before it last ended
		/// (0 until it has ended once). Clip is the state itself.
		/// </summary>
		public class AnimationClipState
		{
			public string Name;
			public float loopTime;
			public AnimationClipState Clip { get { return this; } }
		}

		/// <summary>
		/// The clips played, in the order they were first played.
		/// </summary>
		public IEnumerable<AnimationClipState> AnimationList { get { return this.clips.Values; } }

		/// <summary>
		/// The animator itself: callers reach the animator of a holder through it.
		/// </summary>
		public EmbeddedAnimatorComponent Animator { get { return this; } }

		/// <summary>
		/// The clip playing or last played.
		/// </summary>
		public string Clip { get { return this.clip; } set { this.clip = value; } }

		public bool Loop { get { return this.loop; } set { this.loop = value; } }

		public float TimeScale { get { return this.timeScale; } set { this.timeScale = value; } }

		public bool Paused { get { return this.paused; } set { this.paused = value; } }

		public bool IsPlaying { get { return this.playing && !this.paused; } }

		/// <summary>
		/// The last frame of the clip and its frames a second: the clip ends at EndFrame / FrameRate
		/// seconds.
		/// </summary>
		public float EndFrame { get; set; }

		public float FrameRate { get; set; } = 30f;

		/// <summary>
		/// Raised when a clip ends, after the animator's event handlers.
		/// </summary>
		public event EventHandler<AnimatorEventArgs> ClipEnd;

		/// <summary>
		/// Seconds (scaled) since the clip started.
		/// </summary>
		public float ElapsedTime { get { return this.elapsed; } }

		/// <summary>
		/// Plays the clip from its start (the current clip when none is named).
		/// </summary>
		public void Play(string clipName = null, float timeScale = 1f)
		{
			if (clipName != null)
				this.clip = clipName;
			if (this.clip != null && !this.clips.ContainsKey(this.clip))
				this.clips[this.clip] = new AnimationClipState { Name = this.clip };
			this.timeScale = timeScale;
			this.eventsTiming = null;
			this.elapsed = 0f;
			this.paused = false;
			this.playing = this.clip != null;
		}

		/// <summary>
		/// Plays the clip from its start as the settings say: looping or not, and handing its
		/// events on only when they fall due.
		/// </summary>
		public void Play(string clipName, AnimatorPlaybackSettings settings)
		{
			Play(clipName);
			this.loop = settings.Loop;
			this.eventsTiming = settings.EventsTiming;
		}

		public void Stop()
		{
			this.playing = false;
			this.paused = false;
		}

		public void Pause(bool pause)
		{
			this.paused = pause;
		}

		public bool IsPlayingClip(string clipName)
		{
			return this.IsPlaying && this.clip == clipName;
		}

		/// <summary>
		/// True once the clip has ended (and did not loop) or was stopped.
		/// </summary>
		public bool IsDone()
		{
			return !this.playing;
		}

		public void AddEventHandler(AnimatorEventHandler handler)
		{
			this.EventHandlers += handler;
		}

		/// <summary>
		/// Adds a handler for the events of one clip only.
		/// </summary>
		public void AddEventHandler(AnimatorEventHandler handler, string clipName)
		{
			this.EventHandlers += (sender, e) =>
			{
				if (e.ClipName == clipName)
					handler(sender, e);
			};
		}

		public void RemoveEventHandler(AnimatorEventHandler handler)
		{
			this.EventHandlers -= handler;
		}

		/// <summary>
		/// Calls the handler on each event of that name, until RemoveListener; a second listener of
		/// the name replaces the first.
		/// </summary>
		public void AddListener(string eventName, AnimatorEventHandler handler)
		{
			RemoveListener(eventName);
			AnimatorEventHandler listener = (sender, e) => { if (e.Name == eventName) handler(sender, e); };
			(this.listeners ?? (this.listeners = new Dictionary<string, AnimatorEventHandler>()))[eventName] = listener;
			AddEventHandler(listener);
		}

		/// <summary>
		/// Sends the animator a message: an event of that name, with the argument, to its handlers.
		/// </summary>
		public void SendMessage(string message, string argument)
		{
			this.RaiseAnimatorEvent(new AnimatorEventArgs(message, this.elapsed) { Arguments = new List<string> { argument } });
		}

		public void RemoveListener(string eventName)
		{
			if (this.listeners != null && this.listeners.TryGetValue(eventName, out var listener))
			{
				this.listeners.Remove(eventName);
				RemoveEventHandler(listener);
			}
		}

		public override void OnUpdate()
		{
			if (this.IsPlaying)
				this.elapsed += (float)Time.DeltaTime.Seconds * this.timeScale;
		}

		/// <summary>
		/// A clip that ends and does not loop is done.
		/// </summary>
		protected override void RaiseAnimatorEvent(AnimatorEventArgs e)
		{
			if (e.ClipName == null)
				e.ClipName = this.clip;
			if (e.Name == AnimatorEventArgs.ClipEnd)
			{
				if (this.clip != null && this.clips.TryGetValue(this.clip, out var state))
					state.loopTime = this.elapsed;
				if (this.loop)
					this.elapsed = 0f;
				else
					this.playing = false;
			}
			if (this.eventsTiming == AnimationEventsTiming.OnFinished && e.Name != AnimatorEventArgs.ClipEnd)
				return;
			base.RaiseAnimatorEvent(e);
			if (e.Name == AnimatorEventArgs.ClipEnd)
				this.ClipEnd?.Invoke(this, e);
		}

		/// <summary>
		/// Hands an event to the handlers as if this animator had raised it on gameObject, then
		/// tells handled its name.
		/// </summary>
		public void HandlingMonoBehaviourCallbackOnAnimatorEvent(GameObject gameObject, AnimatorEventArgs e, Action<string> handled)
		{
			e.GameObject = gameObject;
			this.RaiseAnimatorEvent(e);
			handled?.Invoke(e.Name);
		}

		/// <summary>
		/// Plays the current clip from the given time (seconds), keeping its time scale.
		/// </summary>
		public void Play(float time)
		{
			this.elapsed = time;
			this.paused = false;
			this.playing = this.clip != null;
		}

		/// <summary>
		/// The clips of the layer (the animator has one, layer 0), in the order of AnimationList.
		/// </summary>
		public List<EmbeddedAnimatorClipInfo> GetCurrentAnimatorClipInfo(int layer)
		{
			var infos = new List<EmbeddedAnimatorClipInfo>();
			if (layer == 0)
				foreach (AnimationClipState state in this.clips.Values)
					infos.Add(new EmbeddedAnimatorClipInfo { clip = state });
			return infos;
		}

		/// <summary>
		/// Plays the clip at that place of the layer's list (GetCurrentAnimatorClipInfo) from the given
		/// time (seconds).
		/// </summary>
		public void Play(int layer, int clipIndex, float time)
		{
			Play(GetCurrentAnimatorClipInfo(layer)[clipIndex].clip.Name);
			Play(time);
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			FastAccess.SetFastValue<EmbeddedAnimatorComponent>(__FastAccessMap, this, token, level, value);
		}

		/// <summary>
		/// The range of values (frames) the clip shows, from its first to its last.
		/// </summary>
		public float MinValue { get; set; }

		public float MaxValue { get; set; }

		/// <summary>
		/// Shows the clip at that value (frame) now.
		/// </summary>
		public void DisplayNow(float value)
		{
			this.elapsed = value / this.FrameRate;
		}

		/// <summary>
		/// The place in the clip, from 0 (its start) to 1 (its end at EndFrame).
		/// </summary>
		public float Ratio
		{
			get { return this.EndFrame > 0f ? this.elapsed * this.FrameRate / this.EndFrame : 0f; }
			set { this.elapsed = value * this.EndFrame / this.FrameRate; }
		}

		/// <summary>
		/// True while the clip plays backwards (a negative time scale).
		/// </summary>
		public bool Reversed
		{
			get { return this.timeScale < 0f; }
			set { this.timeScale = value ? -Math.Abs(this.timeScale) : Math.Abs(this.timeScale); }
		}
	}
}
