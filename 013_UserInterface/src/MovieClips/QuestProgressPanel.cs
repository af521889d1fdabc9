/*
 * Shows quest progress as a bar with an extra "possible progress" layer, and swaps the bar for a
 * tick icon when progress is absent. Setting Value to -1 hides the bar and shows the tick; any
 * other value shows the bar and passes the value on to it. Each visibility change starts a 400 ms
 * tween that calls UpdateHeight with t running from 0 to 1.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;

using Game.Levels;
using Game.Scripts.Quests;

using UserInterface.Components;

using static Ixtarex.Engine.UI.Animation.SimpleTweenEx;

namespace UserInterface.MovieClips
{
 
	public class QuestProgressBar : UIProgressBar
	{
		public MovieClip possibleMsk;
		public MovieClip possibleFill;
		
		public void SetPossibleProgress(float percent)
		{
			// Possible progress is drawn by scaling the mask horizontally, so 0.5 reveals half of
			// the possible-fill layer.
			possibleMsk.ScaleX = percent;
		}

	}

	/// <summary>
	/// Fat and thin panels share all QuestProgress behavior and differ only in type.
	/// </summary>
	public class QuestProgressPanelFat : QuestProgress
	{
	}

	public class QuestProgressPanelThin : QuestProgress
	{
	}


	public class QuestProgress : Control, IValueProvider<float>
	{
		public MovieClip bg;
		public MovieClip iconTick;

		public QuestProgressBar progressBar;

		public Textfield textProgress;
		public Textfield textTitle;
		
		public float Value
		{
			set
			{
				// -1 acts as a sentinel for "no progress", which swaps the bar for the tick icon.
				ShowProgressDisplay(value != -1f);
				progressBar.Value = value;
			}
		}

		#region Public Methods
		Quest affectedQuest;
		public void SetInitValue(float value)
		{
			((IValueProvider<float>)this).Value = value;
		}

		internal void ShowProgressDisplay(bool show)
		{
			// The swap and the height tween run only when visibility actually changes, so repeated
			// values do not restart the animation.
			if (show != progressBar.visible)
			{
				progressBar.visible = show;
				iconTick.visible = !show;
				SimpleTweenEx.Tween(400, 0, 1, (t, r) => { UpdateHeight(t); return true; });
			}
		}

		public void SetPossibleProgress(float percent)
		{
			progressBar.SetPossibleProgress(percent);
		}

		/// <summary>
		/// One step of the height tween; t runs from 0 to 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateHeight(float t)
		{
		}
		#endregion
	}

}
