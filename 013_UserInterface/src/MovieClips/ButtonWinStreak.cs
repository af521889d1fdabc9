/*
 * A SocialEventButton typed on WinStreakEvent whose icon field is an IconWinStreak. It overrides
 * UpdateStatus and implements IFastAccess explicitly, with the constructor and every method marked
 * NoInlining.
 */
using Ixtarex.Aspects;
using System.Collections.Generic;

namespace UserInterface.MovieClips
{
	public class ButtonWinStreak : SocialEventButton<Game.SocialEvents.ConcreteEvents.WinStreakEvent>, IFastAccess
	{
		public IconWinStreak icon;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ButtonWinStreak()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void UpdateStatus()
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// It is reached only through an IFastAccess reference.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
