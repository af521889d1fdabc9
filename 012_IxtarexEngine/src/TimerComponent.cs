using System;
using System.Collections.Generic;
#if !IXTAREX_HEADLESS
using System.ComponentModel;
#endif

namespace Ixtarex.Engine
{
	using Sequences;
	using Ixtarex.Templates;
	using Logs;
	using Util;
    using Collections;
    using Ixtarex.Aspects;

    [Component("Gameplay/Timer")]
	public class TimerComponent : Component, IFastAccess
	{
		/// <summary>
		/// Whether the timer is running.
		/// </summary>
		private bool enabled;

		/// <summary>
		/// Gets a value indicating whether this <see cref="Ixtarex.Engine.TimerComponent"/> timer enabled.
		/// </summary>
		/// <value><c>true</c> if timer enabled; otherwise, <c>false</c>.</value>
		bool TimerEnabled { get => enabled || EditorPreview == true; }


		/// <summary>
		/// Gets or sets the count.
		/// </summary>
		/// <value>The count.</value>
		int count;
		public int Count { get => count; private set => count = value; }

		/// <summary>
		/// Gets or sets the max count.
		/// </summary>
		/// <value>The max count.</value>
		int maxCount;
		public int MaxCount { set => maxCount = value > 0 ? value : 0; }

		/// <summary>
		/// Gets or sets a value indicating whether the count is reset when the component is deactivated.
		/// </summary>
		/// <value><c>true</c> if reset on deactivation; otherwise, <c>false</c>.</value>
		public bool ResetOnDisable { get; set; }

		bool isUpdating;

		/// <summary>
		/// Ticked event.
		/// </summary>
		System.Action tick;
		public event System.Action Tick
		{
			add => tick += value;
			remove => tick -= value;
		}

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Raises the update event.
		/// </summary>
		public override void OnUpdate()
		{
			enabled = true;
			Update(Time.DeltaTime);
		}

		/// <summary>
		/// Raises the editor update event: the timer steps here only in editor preview, outside play.
		/// </summary>
		public override void OnEditorUpdate()
		{
			if (EditorPreview && !IsRunning)
				Update(Time.DeltaTime);
		}

		/// <summary>
		/// Occurs when tick.
		/// </summary>
		protected virtual void OnTick()
		{
			if (TimerEnabled)
			{
				if (tick != null)
					tick();
			}
		}

		/// <summary>
		/// Raises the deactivate event.
		/// </summary>
		public override void OnDeactivate()
		{
			if (ResetOnDisable)
				Reset();
			enabled = false;
		}

		/// <summary>
		/// Raises the update event.
		/// </summary>
		private void Update(Time time)
		{
			if (IsDirty)
			{
				Reset();
				IsDirty = false;
			}
			if (!isUpdating)
			{
				isUpdating = true;
				
				bool oneTick = false;
				int limit = maxCount > 0 ? maxCount : int.MaxValue;

				if (TimerEnabled && count < limit)
					count += time.Ticks;

				while (Interval.Ticks > 0 && count >= Interval.Ticks)
				{
					count -= Interval.Ticks;
					oneTick = true;
				}

				if (oneTick)
					OnTick();
				
				isUpdating = false;
			}
			int ticks = Interval.CalculateDifferenceInTicks(count);
			AddTicks(Interval.AddTicks(ticks < 0 ? ticks - 1 : ticks));
		}

		/// <summary>
		/// The time until the timer is next due, kept at the end of each update.
		/// </summary>
		Time dueTime;

		void AddTicks(Time time)
		{
			dueTime = time;
		}

		/// <summary>
		/// Toggle this instance.
		/// </summary>
		[Scriptable]
		public void Toggle()
		{
			enabled = enabled == false;
		}

		/// <summary>
		/// Reset this instance.
		/// </summary>
		[Scriptable]
		public void Reset()
		{
			count = 0;
		}

		/// <summary>
		/// Gets or sets the interval time.
		/// </summary>
		/// <value>The interval time.</value>
		public Time Interval { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether activate in editor.
		/// </summary>
		/// <value><c>true</c> if activate in editor; otherwise, <c>false</c>.</value>
		[TemplateIgnore]
		public bool EditorPreview { get; set; }

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch(token)
			{
				case 1: MaxCount = (int)value; break;
				case 2: Interval = (Time)value; break;
				case 3: ResetOnDisable = (bool)value; break;
				case 4: Count = (int)value; break;
				case 5: EditorPreview = (bool)value; break;
			}
		}
	}
}
