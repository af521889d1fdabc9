using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Ixtarex.Engine.UI.Animation
{
	/// <summary>
	/// Runs a group of tweens under one cancellation token and one ticker subscription.
	/// </summary>
	public class TweenSequence : IList<Tween>
	{
		#region Members
		private Action<object> onStart;
		private Object onStartParam;
		private Action<object> onComplete;
		private Object onCompleteParam;

		//ticker
		private Ticker ticker;

		private float duration;
		private float startTime;
		private float endTime;
		private bool loop;
		private bool firstUpdateApplied;
		private bool lastUpdateApplied;
		private TweenCancellationToken cancellationToken;
		private List<Tween> tweens;
		#endregion

		#region Properties	
		public Action<object> OnStart { [MethodImpl(MethodImplOptions.NoInlining)] set { onStart = value; } }
		public object OnStartParam { [MethodImpl(MethodImplOptions.NoInlining)] set { onStartParam = value; } }
		public Action<object> OnComplete { [MethodImpl(MethodImplOptions.NoInlining)] set { onComplete = value; } }
		public object OnCompleteParam { [MethodImpl(MethodImplOptions.NoInlining)] set { onCompleteParam = value; } }
		#endregion

		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TweenSequence(IEnumerable<Tween> tweens = null, TweenCancellationToken cancellationToken = null)
		{
			// Copies the given tweens, so later changes to the caller's collection do not reach
			// the sequence; null gives an empty list.
			this.tweens = tweens != null ? new List<Tween>(tweens) : new List<Tween>();
			// This token is handed to every member when the sequence plays.
			this.cancellationToken = cancellationToken ?? new TweenCancellationToken();
			this.cancellationToken.CancellationEvent += CancellationToken_CancellationEvent;
		}

		#endregion

		#region Methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Play(float time = 0.0f)
		{
			// Members get the shared token and flags before timing starts and before the first
			// tick can arrive.
			InitializeTweens();
			StartInitialization(time);
			ticker = Ticker.Instance;
			ticker.Tick -= Update;
			ticker.Tick += Update;
			IsActive = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(Tween tween)
		{
			tweens.Add(tween);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(IEnumerable<Tween> tweensToAdd)
		{
			foreach(Tween tween in tweensToAdd)
			{
				Add(tween);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Remove(Tween tween)
		{
			// Removes the first match only; a tween that is not in the list is ignored.
			tweens.Remove(tween);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Remove(IEnumerable<Tween> tweensToRemove)
		{
			foreach(Tween tween in tweensToRemove)
			{
				Remove(tween);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Chain(Tween tween)
		{
			// Appends at the end, exactly like Add.
			Add(tween);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Chain(IEnumerable<Tween> tweens)
		{
			foreach(Tween tween in tweens)
			{
				Chain(tween);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(object sender = null, EventArgs e = null)
		{
			float time = TimerUtils.Time;
			if (time < startTime)
				return;

			if (!firstUpdateApplied)
			{
				firstUpdateApplied = true;
				onStart?.Invoke(onStartParam);
			}

			// The members update themselves from their own ticker subscriptions; the sequence only
			// watches for its end.
			if (time >= endTime && !lastUpdateApplied)
			{
				if (loop)
				{
					foreach (Tween tween in tweens)
					{
						tween.Stop();
					}
					StartInitialization(endTime);
				}
				else
				{
					lastUpdateApplied = true;
					Stop();
					// The members were kept alive for the sequence; it lets them go now.
					foreach (Tween tween in tweens)
						tween.CancellationToken_CancellationEvent(this, new TweenCancellationEventArgs());
					IsActive = false;
					onComplete?.Invoke(onCompleteParam);
					OnCompleted?.Invoke(onCompleteParam);
					run?.TrySetResult(true);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop()
		{
			// Play must have run first, or ticker is null. The member tweens' own ticker
			// subscriptions are left alone.
			ticker.Tick -= Update;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Kill(bool complete = false)
		{

			// Members hold this token only after Play has handed it to them.
			OnAborted?.Invoke(complete);
			cancellationToken.Invoke(complete);
		}
		#endregion

		#region Internal methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeTweens()
		{
			if(tweens != null)
			{
				foreach(Tween tween in tweens)
				{
					tween.keepAlive = true;
					// Cleared so a member's own Play does not apply values up front.
					tween.immediateRender = false;
					// Replaces each member's token, so Kill on any member invokes the sequence's
					// token.
					tween.cancellationToken = cancellationToken;
					cancellationToken.CancellationEvent -= tween.CancellationToken_CancellationEvent;
					cancellationToken.CancellationEvent += tween.CancellationToken_CancellationEvent;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartInitialization(float time = 0.0f)
		{
			// Each member starts when the one before it ends.
			startTime = time > 0 ? time : TimerUtils.Time;
			float next = startTime;
			float end = startTime;
			foreach (Tween tween in tweens)
			{
				tween.firstUpdateApplied = false;
				tween.lastUpdateApplied = false;
				// A member added at a position starts then, counted from the sequence's start.
				float position;
				tween.Play(positions.TryGetValue(tween, out position) ? startTime + position : next);
				next = tween.EndTime;
				end = Math.Max(end, next);
			}
			endTime = end;
			duration = endTime - startTime;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CancellationToken_CancellationEvent(object sender, TweenCancellationEventArgs e)
		{
			if (ticker != null)
				ticker.Tick -= Update;
			IsActive = false;

			OnCanceled?.Invoke(sender, e);
			if (e.Complete && !lastUpdateApplied)
			{
				lastUpdateApplied = true;
				onComplete?.Invoke(onCompleteParam);
				OnCompleted?.Invoke(onCompleteParam);
			}
			run?.TrySetResult(e.Complete);
		}

		#endregion

		#region Implements List

		public float Duration { [MethodImpl(MethodImplOptions.NoInlining)] get { return duration; } }
		public bool Loop { [MethodImpl(MethodImplOptions.NoInlining)] set { loop = value; } }
		public float CurrentTime { [MethodImpl(MethodImplOptions.NoInlining)] get { return TimerUtils.Time - startTime; } }
		public TweenCancellationToken CancellationToken
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The sequence listens to the token it holds, so it moves its subscription along.
				cancellationToken.CancellationEvent -= CancellationToken_CancellationEvent;
				cancellationToken = value ?? new TweenCancellationToken();
				cancellationToken.CancellationEvent += CancellationToken_CancellationEvent;
			}
		}

		public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return tweens.Count; } }
		public bool IsReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		/// <summary>
		/// The public indexer only sets; reading by index needs an IList&lt;Tween&gt; reference.
		/// </summary>
		public Tween this[int index]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				tweens[index] = value;
			}
		}

		Tween IList<Tween>.this[int index]
		{
			get { return tweens[index]; }
			set { tweens[index] = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(int index, Tween item)
		{
			tweens.Insert(index, item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAt(int index)
		{
			tweens.RemoveAt(index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			// Removed members keep the token and flags they were given.
			tweens.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(Tween[] array, int arrayIndex)
		{
			tweens.CopyTo(array, arrayIndex);
		}

		int IList<Tween>.IndexOf(Tween item)
		{
			return tweens.IndexOf(item);
		}

		bool ICollection<Tween>.Contains(Tween item)
		{
			return tweens.Contains(item);
		}

		/// <summary>
		/// Unlike the public Remove, this reports whether a tween was removed.
		/// </summary>
		bool ICollection<Tween>.Remove(Tween item)
		{
			return tweens.Remove(item);
		}

		IEnumerator<Tween> IEnumerable<Tween>.GetEnumerator()
		{
			return tweens.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return tweens.GetEnumerator();
		}
		#endregion

		#region Positions and completion
		private readonly Dictionary<Tween, float> positions = new Dictionary<Tween, float>();
		private TaskCompletionSource<bool> run;

		/// <summary>
		/// True from Play until the sequence ends or is killed.
		/// </summary>
		public bool IsActive { get; private set; }

		/// <summary>
		/// Raised where OnComplete is called: at the end, or by a completing kill.
		/// </summary>
		public event Action<object> OnCompleted;

		/// <summary>
		/// Raised when the sequence's token is invoked, by its Kill or by any other holder.
		/// </summary>
		public event EventHandler<TweenCancellationEventArgs> OnCanceled;

		/// <summary>
		/// Raised by Kill, telling whether the sequence is completed at its end values.
		/// </summary>
		public event Action<bool> OnAborted;

		/// <summary>
		/// Adds a member that starts at the position, counted from the sequence's start, instead of
		/// when the member before it ends.
		/// </summary>
		public TweenSequence Add(Tween tween, float position)
		{
			Add(tween);
			positions[tween] = position;
			return this;
		}

		/// <summary>
		/// Calls back at the position, counted from the sequence's start.
		/// </summary>
		public TweenSequence AddCallback(Action<object> callback, float position)
		{
			return Add(new Tween { OnComplete = callback }, position);
		}

		public TweenSequence AddCallback(Action callback, float position)
		{
			return AddCallback(param => callback(), position);
		}

		/// <summary>
		/// Appends a step that waits delay milliseconds after the member before it ends, then calls
		/// the action when there is one.
		/// </summary>
		public TweenSequence Add(float delay = 0, Action action = null)
		{
			var step = new Tween { Delay = delay / 1000f };
			if (action != null)
				step.OnComplete = param => action();
			Add(step);
			return this;
		}

		/// <summary>
		/// Plays the sequence; the task ends with it: true when it completed, false when it was
		/// killed without completing.
		/// </summary>
		public Task<bool> Run()
		{
			run = new TaskCompletionSource<bool>();
			Play();
			return run.Task;
		}
		#endregion
	}
}
