/*
 * Describes one time-limited side event: its name, start and end times, the level line it is
 * played on, and whether it is running. The name and times are fixed when the object is built. The
 * level line can be swapped through UpdateLevelLine, and the active flag can be set from outside.
 * As downloadable content it asks for exactly one mandatory package, the prefixed name, and no
 * additional ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.Internal;
using Game.Levels;
using Game.Scripts.Events;
using Game.SocialEvents;

namespace Game.SideProgress
{
	public class SideProgressEvent : IDownloadableContent
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly string name;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DateTimeOffset startTime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DateTimeOffset endTime;

		private LevelLine levelLine;
		private bool isActive;

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => name;
		}

		public DateTimeOffset StartTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => startTime;
		}

		public DateTimeOffset EndTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => endTime;
		}

		public bool IsActive
		{
			get => isActive;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => isActive = value;
		}

		public int LevelsCompleted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Completed-level counts are keyed by the current level line's name, so after
				// UpdateLevelLine the count follows the new line; a line with no entry reads as
				// zero.
				if (EventManager.LevelCounts.TryGetValue(levelLine.Name, out int levelsCompleted))
				{
					return levelsCompleted;
				}

				return 0;
			}
		}

		public string NameWithTLEPrefix
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => IDownloadableContent.Prefix + name;
		}

		IEnumerable<string> IDownloadableContent.MandatoryDlcs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				yield return NameWithTLEPrefix;
			}
		}

		IEnumerable<string> IDownloadableContent.AdditionalDlcs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				yield break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SideProgressEvent(LevelLine levelLine, string name, DateTimeOffset startTime, DateTimeOffset endTime, bool isActive)
		{
			this.levelLine = levelLine;
			this.name = name;
			this.startTime = startTime;
			this.endTime = endTime;
			this.isActive = isActive;
		}

		/// <summary>
		/// Swapping the line changes only which entry LevelsCompleted reads; the name, times and
		/// active flag stay as they were.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateLevelLine(LevelLine levelLine)
		{
			this.levelLine = levelLine;
		}
	}
}
