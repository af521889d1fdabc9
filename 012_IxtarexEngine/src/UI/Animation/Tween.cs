/*
 * Animates named members of one target from start values to end values over a duration on the
 * shared Ticker. Play copies settings from a TweenProperties, subscribes OnTick and places the run
 * on the TimerUtils clock. On each tick, Update waits out the delay, captures start and end values
 * once through SetFromTo, and Seek turns the time into a ratio that InterpolateValues eases and
 * applies. Names that an activated TweenPlugin handles go to that plugin rather than to a member.
 * At endTime the run restarts for loop or repeat, or Finish raises the completion callbacks; Kill
 * and RemoveTweens stop it through the cancellation handler.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtarex.Engine.UI.Animation.Interpolators;
using static Ixtarex.Engine.UI.Animation.Interpolators.Interpolator;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation
{   
	public class Tween
	{
		#region DELEGATES
		/// <summary>
		/// t is the elapsed time, b the start, c the change and d the duration; Tween calls it with
		/// b = 0, c = 1, d = 1 to map a time ratio to an eased ratio.
		/// </summary>
		public delegate double EaseDelegate(double t, double b, double c, double d);
		public delegate void CompleteDelegate(object sender);
		public delegate void DelayedDelegate(object param = null);
		#endregion

		#region EVENTS
		public event CompleteDelegate Complete
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				complete += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				complete -= value;
			}
		}
		#endregion

		#region MEMBERS
		//ticker
		Ticker ticker;

		//tween
		object target;
		float duration;
		float delay;
		object fromValues;
		object toValues;
		bool loop;
		bool yoyo;
		float loopPoint;
		int repeat;
		/// <summary>
		/// Counts the extra runs made so far; compared with repeat, so repeat = 2 gives three runs
		/// in all.
		/// </summary>
		int repeatCount;
		/// <summary>
		/// When set, Play calls Update before timing the run, which on a tween not yet running
		/// applies the start values, or the end values when reversed.
		/// </summary>
		internal bool immediateRender;
		TweenProperties properties;
		/// <summary>
		/// Arrays indexed like propertyNames; for a plugin-handled name the member and interpolator
		/// slots stay null and plugins holds the plugin.
		/// </summary>
		Util.FieldOrPropertyInfo[] targetPropertyInfos;
		string[] propertyNames;
		Plugin.TweenPlugin[] plugins;
		object parameters;
		InterpolateMethod[] interpolators;
		EaseDelegate ease;
		CompleteDelegate complete;
		Action<object> onStart;
		object onStartParam;
		Action<object> onUpdate;
		object onUpdateParam;
		Action<object> onComplete;
		object onCompleteParam;

		//internal
		float startTime;
		float endTime;
		float pausedTime;
		bool isRunning;
		internal bool keepAlive;
		internal bool firstUpdateApplied;
		/// <summary>
		/// Guards Finish so that the completion callbacks run once per run.
		/// </summary>
		internal bool lastUpdateApplied;
		bool paused;
		bool reversed;
		/// <summary>
		/// Flipped at each yoyo turn; Seek inverts the ratio when reversed and yoyoReversed differ.
		/// </summary>
		bool yoyoReversed;
		/// <summary>
		/// Start and end values keyed by target and then by member name; null until SetFromTo first
		/// runs.
		/// </summary>
		internal Dictionary<object, Dictionary<string, object>> from;
		internal Dictionary<object, Dictionary<string, object>> to;
		/// <summary>
		/// Shared with any tween or sequence given the same token, so invoking it cancels all of
		/// them.
		/// </summary>
		internal TweenCancellationToken cancellationToken;
		/// <summary>
		/// The tweens played and not yet ended or cancelled, which RemoveTweens looks through.
		/// </summary>
		static readonly List<Tween> playing = new List<Tween>();
		#endregion

		#region PROPERTIES	
		public object Target { [MethodImpl(MethodImplOptions.NoInlining)] set { target = value; } }
		public float Delay { [MethodImpl(MethodImplOptions.NoInlining)] set { delay = value; } }
		public float Duration { [MethodImpl(MethodImplOptions.NoInlining)] set { duration = value; } }
		public object FromValues { [MethodImpl(MethodImplOptions.NoInlining)] set { fromValues = value; } }
		public object ToValues { [MethodImpl(MethodImplOptions.NoInlining)] set { toValues = value; } }
		public EaseDelegate Ease { [MethodImpl(MethodImplOptions.NoInlining)] set { ease = value; } }
		public bool Loop { [MethodImpl(MethodImplOptions.NoInlining)] set { loop = value; } }
		public bool Yoyo { [MethodImpl(MethodImplOptions.NoInlining)] set { yoyo = value; } }
		public float LoopPoint { [MethodImpl(MethodImplOptions.NoInlining)] set { loopPoint = value; } }
		/// <summary>
		/// Only a change of state acts, so setting true twice pauses once.
		/// </summary>
		public bool Paused { [MethodImpl(MethodImplOptions.NoInlining)] set { if (value && !paused) Pause(); else if (!value && paused) Resume(); } }
		public int Repeat { [MethodImpl(MethodImplOptions.NoInlining)] set { repeat = value; } }
		public bool Reversed { [MethodImpl(MethodImplOptions.NoInlining)] set { if (value != reversed) Reverse(); } }
		/// <summary>
		/// 0.5 with startTime 2 and duration 4 applies the values for time 4.
		/// </summary>
		public float ProgressRatio { [MethodImpl(MethodImplOptions.NoInlining)] set { Seek(startTime + value * duration); } }
		public Action<object> OnStart { [MethodImpl(MethodImplOptions.NoInlining)] set { onStart = value; } }
		public object OnStartParam { [MethodImpl(MethodImplOptions.NoInlining)] set { onStartParam = value; } }
		public Action<object> OnUpdate { [MethodImpl(MethodImplOptions.NoInlining)] set { onUpdate = value; } }
		public object OnUpdateParam { [MethodImpl(MethodImplOptions.NoInlining)] set { onUpdateParam = value; } }
		public Action<object> OnComplete { [MethodImpl(MethodImplOptions.NoInlining)] set { onComplete = value; } }
		public object OnCompleteParam { [MethodImpl(MethodImplOptions.NoInlining)] set { onCompleteParam = value; } }
		/// <summary>
		/// The moment the current run ends on the TimerUtils clock, delay included.
		/// </summary>
		internal float EndTime { get { return endTime; } }
		public bool KeepAlive { [MethodImpl(MethodImplOptions.NoInlining)] set { keepAlive = value; } }
		#endregion

		#region CONSTRUCTORS
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Tween(object target = null, float duration = 0.0f, TweenProperties properties = null, 
			object param = null, TweenCancellationToken cancellationToken = null)
		{
			this.target = target;
			this.duration = duration;
			this.properties = properties;
			parameters = param;
			ease = Easing.Linear.EaseIn;
			this.cancellationToken = cancellationToken ?? new TweenCancellationToken();
			// This subscription is the path by which Kill reaches the tween.
			this.cancellationToken.CancellationEvent += CancellationToken_CancellationEvent;
		}

		#endregion

		#region METHODS
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Play(float time = 0.0f)
		{
			// The target is the default source of start values; a fromValues in the properties
			// replaces it just below.
			FromValues = target;
			if(properties != null)
			{
				SetTweenProperties(properties);
				// Links the properties to this tween so that their Complete and HasTween reach it.
				properties.tween = this;
			}

			if(immediateRender)
			{
				Update();
			}

			ticker = Ticker.Instance;
			// Removing first keeps a repeated Play from subscribing OnTick twice.
			ticker.Tick -= OnTick;
			ticker.Tick += OnTick;
			if (!playing.Contains(this))
				playing.Add(this);

			if(delay > 0)
			{
				// With no time given the run starts now: now 2.0, delay 0.5 and duration 1 give
				// startTime 2.5 and endTime 3.5.
				startTime = time > 0 ? time : TimerUtils.Time;
				// When reversed, startTime is counted back from the previous endTime.
				startTime = (reversed) ? endTime - duration - delay : startTime + delay;
				endTime = startTime + duration;
				
			}
			else
			{
				startTime = time > 0 ? time : TimerUtils.Time;
				startTime = reversed ? endTime - duration - delay : startTime + delay;
				endTime = startTime + duration;
			}
			isRunning = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Start()
		{
			Play();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop()
		{
			// Only unsubscribes from the ticker; isRunning and the playing list stay as they are,
			// and Play subscribes again.
			ticker.Tick -= OnTick;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Pause()
		{
			ticker.Tick -= OnTick;
			pausedTime = TimerUtils.Time;
			paused = true;
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Resume()
		{
			// Paused at 5.0 and resumed at 7.0 moves endTime from 10.0 to 12.0, and the start with it.
			startTime += TimerUtils.Time - pausedTime;
			endTime += TimerUtils.Time - pausedTime;
			ticker.Tick += OnTick;
			paused = false;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reverse()
		{
			reversed = !reversed;

			if(!reversed)
			{
				// Turning reversed back off recaptures both the start and the end values.
				SetFromTo(true, true);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update()
		{
			// Before Play has timed the tween (immediate rendering), the start values are applied;
			// once it has ended or been killed, nothing moves.
			if (!isRunning)
			{
				if (!firstUpdateApplied)
				{
					if (from == null)
						SetFromTo();
					// A reversed tween starts from ratio 1.0 before easing.
					InterpolateValues(reversed ? 1.0 : 0.0);
				}
				return;
			}

			float time = TimerUtils.Time;
			// Still inside the delay.
			if (time < startTime)
				return;

			if (!firstUpdateApplied)
			{
				firstUpdateApplied = true;
				if (from == null)
					SetFromTo();
				// onStart runs before this run's first timed values are applied.
				onStart?.Invoke(onStartParam);
			}

			// Seek runs before the end check, so the tick that passes endTime still applies the
			// clamped final ratio.
			Seek(time);

			if (time >= endTime)
			{
				if (loop || repeatCount < repeat)
				{
					// Another round starts where this one ended, from the loop point of the duration.
					if (!loop)
						repeatCount++;
					if (yoyo)
						yoyoReversed = !yoyoReversed;
					// End 10, duration 4 and loopPoint 0.25 give a new run from 9 to 13, so the
					// next tick resumes a quarter of the way in.
					startTime = endTime - loopPoint * duration;
					endTime = startTime + duration;
				}
				else
				{
					Finish();
				}
			}
		}

		/// <summary>
		/// Ends the run: the ticker subscription is dropped unless the tween is kept alive, and the
		/// completion callbacks run once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Finish()
		{
			// A second call returns at once until lastUpdateApplied is cleared again.
			if (lastUpdateApplied)
				return;
			lastUpdateApplied = true;
			isRunning = false;
			if (ticker != null && !keepAlive)
				ticker.Tick -= OnTick;
			if (!keepAlive)
				playing.Remove(this);

			// onComplete receives onCompleteParam, while Complete handlers receive the tween.
			onComplete?.Invoke(onCompleteParam);
			complete?.Invoke(this);
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Kill(bool complete = false)
		{

			// Every tween and sequence listening to the token is cancelled; complete = true makes
			// each tween jump to its end values and finish.
			cancellationToken.Invoke(complete);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetTweenProperties(TweenProperties tweenProperties)
		{
			// delay, loop, yoyo, loopPoint and repeat are value types, so their null checks always
			// pass and the properties always overwrite them; the reference-type settings are
			// copied only when set.
			if (tweenProperties.toValues != null) ToValues = tweenProperties.toValues;
			if (tweenProperties.fromValues != null) FromValues = tweenProperties.fromValues;
			if (tweenProperties.delay != null) Delay = tweenProperties.delay;
			if (tweenProperties.ease != null) Ease = tweenProperties.ease;
			if (tweenProperties.loop != null) Loop = tweenProperties.loop;
			if (tweenProperties.yoyo != null) Yoyo = tweenProperties.yoyo;
			if (tweenProperties.loopPoint != null) LoopPoint = tweenProperties.loopPoint;
			if (tweenProperties.repeat != null) Repeat = tweenProperties.repeat;


			if (tweenProperties.onStart != null) OnStart = tweenProperties.onStart;
			if (tweenProperties.onStartParam != null) OnStartParam = tweenProperties.onStartParam;
			if (tweenProperties.onUpdate != null) OnUpdate = tweenProperties.onUpdate;
			if (tweenProperties.onUpdateParam != null) OnUpdateParam = tweenProperties.onUpdateParam;
			if (tweenProperties.onComplete != null) OnComplete = tweenProperties.onComplete;
			if (tweenProperties.onCompleteParam != null) OnCompleteParam = tweenProperties.onCompleteParam;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ClearTargetValues()
		{
			// Empties both maps without nulling them, so Update and Seek do not call SetFromTo
			// again.
			from.Clear();
			to.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetFromTo(bool setFrom = true, bool setTo = true)
		{
			if (from == null)
				from = new Dictionary<object, Dictionary<string, object>>();
			if (to == null)
				to = new Dictionary<object, Dictionary<string, object>>();
			// With no target or no end values, propertyNames stays as it was, so a new tween
			// without a target runs only its callbacks.
			if (target == null || toValues == null)
				return;

			var names = new List<string>();
			var toByName = new Dictionary<string, object>();
			// End values come from a string-keyed dictionary or from the object's public instance
			// fields and properties.
			if (toValues is IDictionary<string, object> dictionary)
			{
				foreach (var pair in dictionary)
				{
					names.Add(pair.Key);
					toByName[pair.Key] = pair.Value;
				}
			}
			else
			{
				foreach (var info in toValues.GetType().GetFieldsAndProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					names.Add(info.Name);
					toByName[info.Name] = info.GetValue(toValues);
				}
			}

			var targetType = target.GetType();
			targetPropertyInfos = new Util.FieldOrPropertyInfo[names.Count];
			interpolators = new InterpolateMethod[names.Count];
			propertyNames = names.ToArray();
			plugins = new Plugin.TweenPlugin[names.Count];
			// With setFrom or setTo false, an existing map for the target is kept.
			if (setFrom || !from.ContainsKey(target))
				from[target] = new Dictionary<string, object>();
			if (setTo || !to.ContainsKey(target))
				to[target] = new Dictionary<string, object>();

			// FromValues may be the target itself or another object carrying the same names.
			object fromSource = fromValues ?? target;
			for (int i = 0; i < names.Count; i++)
			{
				var name = names[i];
				// A key that an activated plugin handles is the plugin's, not a member's.
				plugins[i] = Plugin.TweenPlugin.GetActivated(name);
				if (plugins[i] != null)
				{
					// A plugin gets a specified start only when the start source is an object
					// other than the target; otherwise it receives null.
					var specifiedFrom = fromSource == target ? null : fromSource.GetType().GetFieldOrProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(fromSource);
					plugins[i].SetFromTo(target, this, specifiedFrom, toByName[name], out var pluginFrom, out var pluginTo);
					if (setFrom)
						from[target][name] = pluginFrom;
					if (setTo)
						to[target][name] = pluginTo;
					continue;
				}
				var info = targetType.GetFieldOrProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				// A name that no plugin handles and that is not a field or property of the target
				// stops setup with ArgumentException.
				if (info == null)
					throw new ArgumentException("The tween target has no member " + name);
				targetPropertyInfos[i] = info;
				// float, double and int members interpolate; any other type keeps the start value
				// until the eased ratio reaches 1.
				interpolators[i] = GetInterpolateMethod(info.FieldOrPropertyType);

				if (setFrom)
				{
					var fromInfo = fromSource == target ? info : fromSource.GetType().GetFieldOrProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
					// When the start source lacks the name, the target's own value is used.
					from[target][name] = fromInfo != null ? fromInfo.GetValue(fromSource) : info.GetValue(target);
				}
				if (setTo)
				{
					// End values are converted to the member's type, so 3.7 for an int member is
					// stored as 4; a value that cannot be converted throws.
					to[target][name] = Convert.ChangeType(toByName[name], info.FieldOrPropertyType);
				}
			}
		}

		/// <summary>
		/// Runs the action when the tween completes; hands the tween back.
		/// </summary>
		public Tween whenComplete(Action action)
		{
			// Each call adds another handler; the tween is returned for chaining.
			Complete += sender => action();
			return this;
		}

		/// <summary>
		/// Plays a tween of the target's members to the values given (an object or a dictionary of
		/// names and values).
		/// </summary>
		public static Tween To(object target, float duration, object toValues)
		{
			// Only end values are given, so delay and repeat stay 0, loop stays false and the ease
			// stays Linear.
			var tween = new Tween(target, duration, new TweenProperties(toValues));
			tween.Play();
			return tween;
		}

		/// <summary>
		/// Stops every playing tween of the target where it is; the tweens' shared tokens are left
		/// alone.
		/// </summary>
		public static void RemoveTweens(object target)
		{
			// FindAll copies the matches first, since the handler removes each tween from playing
			// during the loop.
			foreach (var tween in playing.FindAll(t => t.target == target))
				tween.CancellationToken_CancellationEvent(tween, new TweenCancellationEventArgs());
		}

		#region INTERNAL EVENTS
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTick(object sender = null, EventArgs e = null)
		{
			if (!paused)
				Update();
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Seek(float time)
		{
			if (from == null)
				SetFromTo();

			// Start 2, duration 4 and time 3 give 0.25; a zero duration jumps straight to 1.
			double ratio = duration > 0 ? (time - startTime) / duration : 1.0;
			// Times inside the delay or past the end hold the first or last values.
			ratio = ratio < 0 ? 0 : (ratio > 1 ? 1 : ratio);
			// Reversed alone, or a yoyo turn alone, turns 0.25 into 0.75; both together cancel
			// out.
			if (reversed != yoyoReversed)
				ratio = 1.0 - ratio;
			InterpolateValues(ratio);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void CancellationToken_CancellationEvent(object sender, TweenCancellationEventArgs e)
		{
			if (ticker != null)
				ticker.Tick -= OnTick;
			// The tween leaves the ticker and the playing list whether or not it completes.
			playing.Remove(this);

			if (e.Complete && !lastUpdateApplied)
			{
				// A completing kill jumps to the end values before the completion callbacks.
				if (from == null)
					SetFromTo();
				// For a reversed tween, the end of the run is ratio 0.
				InterpolateValues(reversed ? 0.0 : 1.0);
				Finish();
			}
			isRunning = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InterpolateValues(double timeRatio)
		{
			// The eased ratio may leave 0..1 for curves such as Back or Elastic; plugins also
			// receive the linear timeRatio.
			double ratio = ease(timeRatio, 0, 1, 1);
			if (propertyNames != null)
			{
				for (int i = 0; i < propertyNames.Length; i++)
				{
					var name = propertyNames[i];
					if (plugins[i] != null)
					{
						plugins[i].SetValue(target, this, from[target][name], to[target][name], ratio, timeRatio);
						continue;
					}
					var value = interpolators[i](from[target][name], to[target][name], ratio);
					targetPropertyInfos[i].SetValue(target, value);
				}
			}
			// onUpdate runs on every application, including the immediate start and a completing
			// kill.
			onUpdate?.Invoke(onUpdateParam);
		}
		#endregion
		#endregion
	}
}
