using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Animation.Easing;

namespace Ixtarex.Engine.UI.Animation
{
	/// <summary>
	/// Options bag for a Tween; Play copies it into the tween through SetTweenProperties.
	/// </summary>
	public class TweenProperties
	{
		internal object toValues;
		internal object fromValues;
		/// <summary>
		/// Unset value-type fields stay 0 or false and are still copied, so an omitted delay means
		/// no delay and an omitted repeat means 0.
		/// </summary>
		internal float delay;
		internal bool loop;
		internal bool yoyo;
		internal float loopPoint;
		internal int repeat;
		/// <summary>
		/// A null ease leaves the tween's ease as it was.
		/// </summary>
		internal Tween.EaseDelegate ease;
		internal Action<object> onStart;
		internal object onStartParam;
		internal Action<object> onUpdate;
		internal object onUpdateParam;
		internal Action<object> onComplete;
		internal object onCompleteParam;

		#region Constructors
		/// <summary>
		/// Each constructor sets only toValues, delay and ease as given; everything else keeps its
		/// default.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TweenProperties(object toValues = null)
		{
			this.toValues = toValues;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TweenProperties(object toValues, float delay)
		{
			this.toValues = toValues;
			this.delay = delay;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TweenProperties(object toValues, float delay, Tween.EaseDelegate ease)
		{
			this.toValues = toValues;
			this.delay = delay;
			this.ease = ease;
		}
		#endregion

		#region Properties	
		public float Delay { [MethodImpl(MethodImplOptions.NoInlining)] set { delay = value; } }
		public object FromValues { [MethodImpl(MethodImplOptions.NoInlining)] set { fromValues = value; } }
		public object ToValues { [MethodImpl(MethodImplOptions.NoInlining)] set { toValues = value; } }
		public Tween.EaseDelegate Ease { [MethodImpl(MethodImplOptions.NoInlining)] set { ease = value; } }
		public bool Loop { [MethodImpl(MethodImplOptions.NoInlining)] set { loop = value; } }
		public bool Yoyo { [MethodImpl(MethodImplOptions.NoInlining)] set { yoyo = value; } }
		public float LoopPoint { [MethodImpl(MethodImplOptions.NoInlining)] set { loopPoint = value; } }
		public int Repeat { [MethodImpl(MethodImplOptions.NoInlining)] set { repeat = value; } }
		public Action<object> OnStart { [MethodImpl(MethodImplOptions.NoInlining)] set { onStart = value; } }
		public object OnStartParam { [MethodImpl(MethodImplOptions.NoInlining)] set { onStartParam = value; } }
		public Action<object> OnUpdate { [MethodImpl(MethodImplOptions.NoInlining)] set { onUpdate = value; } }
		public object OnUpdateParam { [MethodImpl(MethodImplOptions.NoInlining)] set { onUpdateParam = value; } }
		public Action<object> OnComplete { [MethodImpl(MethodImplOptions.NoInlining)] set { onComplete = value; } }
		public object OnCompleteParam { [MethodImpl(MethodImplOptions.NoInlining)] set { onCompleteParam = value; } }
		#endregion

		#region Named values
		/// <summary>
		/// The length of the tween that a display object's Tweener starts from these properties.
		/// </summary>
		public float duration;

		public float x { set { Set("x", value); } }
		public float scaleX { set { Set("scaleX", value); } }
		/// <summary>
		/// Handled by AutoAlphaPlugin once it is activated.
		/// </summary>
		public float autoAlpha { set { Set("autoAlpha", value); } }

		/// <summary>
		/// Keeps the value the target's member of that name is tweened to. The values are kept by
		/// name, in place of to-values given as an object.
		/// </summary>
		public TweenProperties Set(string name, object value)
		{
			var values = toValues as IDictionary<string, object>;
			if (values == null)
				toValues = values = new Dictionary<string, object>();
			values[name] = value;
			return this;
		}

		/// <summary>
		/// Only the values set under these names are tweened. An entry ease-DIRECTION-CURVE
		/// (ease-out-sin, ease-in-quad, ease-in-out-back) names the ease instead of a value.
		/// </summary>
		public TweenProperties PropertyToTween(params string[] names)
		{
			var values = toValues as IDictionary<string, object>;
			if (values == null)
				toValues = values = new Dictionary<string, object>();
			foreach (var name in names)
			{
				if (name.StartsWith("ease-"))
					ease = ParseEase(name);
			}
			foreach (var name in new List<string>(values.Keys))
			{
				if (Array.IndexOf(names, name) < 0)
					values.Remove(name);
			}
			return this;
		}

		/// <summary>
		/// The tween last played from these properties; null while none has been.
		/// </summary>
		internal Tween tween;

		/// <summary>
		/// Whether a tween was played from these properties.
		/// </summary>
		public bool HasTween { get { return tween != null; } }

		/// <summary>
		/// Runs onComplete when the tween ends; it also reaches a tween already played from these
		/// properties.
		/// </summary>
		public TweenProperties Complete(Action<object> onComplete)
		{
			this.onComplete = onComplete;
			if (tween != null)
				tween.OnComplete = onComplete;
			return this;
		}

		public TweenProperties SetDelay(float delay)
		{
			this.delay = delay;
			return this;
		}

		/// <summary>
		/// ease-out-sin gives EaseType.SineOut: the direction in, out or in-out, then the start of
		/// the curve's name.
		/// </summary>
		private static Tween.EaseDelegate ParseEase(string name)
		{
			var words = name.Substring("ease-".Length).Split('-');
			string curve = words[words.Length - 1];
			string direction = "";
			for (int i = 0; i < words.Length - 1; i++)
				direction += char.ToUpper(words[i][0]) + words[i].Substring(1);
			foreach (EaseType type in Enum.GetValues(typeof(EaseType)))
			{
				var typeName = type.ToString();
				string typeDirection = typeName.EndsWith("InOut") ? "InOut" : typeName.EndsWith("Out") ? "Out" : "In";
				if (typeDirection == direction && typeName.StartsWith(curve, StringComparison.OrdinalIgnoreCase))
					return type.ToEaseDelegate();
			}
			throw new ArgumentException("Unknown ease " + name);
		}
		#endregion
	}
}
