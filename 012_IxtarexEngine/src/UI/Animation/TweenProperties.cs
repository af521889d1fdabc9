using System;
using System.Runtime.CompilerServices;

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
	}
}
