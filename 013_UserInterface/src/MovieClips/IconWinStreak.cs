/*
 * A win-streak icon control with a render clip and three numbered slots, each having a reward,
 * glow and effect clip, plus a private array for each clip kind. It also takes part in the
 * IFastAccess scheme through a static token map and an explicit SetFastValue.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;

namespace UserInterface.MovieClips
{
	public class IconWinStreak : Ixtarex.Engine.UI.Controls.Control, IFastAccess
	{
		public MovieClip render;
		public MovieClip reward_0;
		public MovieClip reward_1;
		public MovieClip reward_2;
		public MovieClip glow_0;
		public MovieClip glow_1;
		public MovieClip glow_2;
		public MovieClip effect_0;
		public MovieClip effect_1;
		public MovieClip effect_2;
		/// <summary>
		/// Private arrays, one per clip kind, kept beside the public per-slot fields.
		/// </summary>
		private MovieClip[] rewardMcs;
		private MovieClip[] glowMcs;
		private MovieClip[] effectMcs;
		/// <summary>
		/// A getter-only auto-property, so it can be assigned only from this class's constructor.
		/// </summary>
		private Game.SocialEvents.ConcreteEvents.WinStreakEvent winStreakEvent
		{
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get;
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IconWinStreak()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateStatus()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateProgress()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetProgress(IReadOnlyList<Game.Rewards.QuantifiedReward> rewards)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal void AnimateHideBooster(int index, float delay)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ShowNext()
		{
		}
		/// <summary>
		/// Static, so one token map serves every IconWinStreak instance.
		/// </summary>
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
