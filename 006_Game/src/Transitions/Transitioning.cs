using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Game.Utils;
using static Game.Utils.EaseHelper;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using EaseDelegate = System.Func<float, float>;
using EaseFunction = Game.Utils.EaseHelper.BaseFunction;

namespace Game.Transitions
{
	public abstract partial class Transitioning : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
	{
		public const BaseFunction defaultBaseFunction = BaseFunction.Quadratic;
		public const Direction defaultDirection = Direction.InOut;

		public static Builder.IBaseTransitioningBuilder Builder => new Builder.BaseTransitioningBuilder();

		public event EventHandler OnCompleted;

		readonly EaseHelper easeHelper;
		readonly TaskCompletionSource<bool> completionSource;
		public Time? StartTime { get; private set; }

		public Task CompletionTask => completionSource.Task;
		protected Transitioning(Time duration, BaseFunction baseFunction = BaseFunction.Quadratic, Direction direction = Direction.InOut)
		{
			easeHelper = new EaseHelper();
			OnCompleted += delegate { CompleteTask(); };
			completionSource = new TaskCompletionSource<bool>();


			bool easeFunctionFound = easeHelper.TryAdd(0, duration, baseFunction, direction);
			#if !PRODUCTION
			if(!easeFunctionFound)
			{
				Ixtarex.Logs.Log.LogError($"Could not find ease function with Base Function '{baseFunction}' and direction '{direction}'!");
			}
			#endif
		}

		public sealed override void OnStart()
		{
			Time currentTime = Ixtarex.Engine.UI.Animation.TimerUtils.Time;
			float initialRatio = easeHelper.EaseFunction(currentTime);
			UpdateTransitioning(initialRatio);

			StartTime = currentTime;
		}

		protected override void OnDestroy()
		{
			if (!CompletionTask.IsCompleted)
				OnCompleted?.Invoke(this, EventArgs.Empty);
		}


		public sealed override void OnUpdate()
		{
			Time currentTime = Ixtarex.Engine.UI.Animation.TimerUtils.Time;
			float ratio = easeHelper.EaseFunction(currentTime);

			UpdateTransitioning(ratio);

			if (easeHelper.IsFinished(currentTime))
			{
				OnCompleted?.Invoke(this, EventArgs.Empty);

				Destroy();
			}
		}

		protected abstract void UpdateTransitioning(float ratio);

		void CompleteTask()
		{
			completionSource.TrySetResult(true);
		}

		#region FastAccess
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>();
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			Ixtarex.Aspects.FastAccess.SetFastValue<Transitioning>(__FastAccessMap, this, token, level, value);
		}
		#endregion
	}
}
