/*
 * A SocialEventButton typed on TenLevelChallengeEvent, with hitzone, bg, icon and iconDLC clip
 * fields. It overrides the base button's UpdateStatus and has its own UpdateDLCStatus step; the
 * constructor and each method are marked NoInlining.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;

namespace UserInterface.MovieClips
{
	public class ButtonTenLevelChallengeEvent : SocialEventButton<Game.SocialEvents.ConcreteEvents.TenLevelChallengeEvent.TenLevelChallengeEvent>, IFastAccess
	{
		public MovieClip hitzone;
		public MovieClip bg;
		public MovieClip icon;
		public MovieClip iconDLC;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ButtonTenLevelChallengeEvent()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void UpdateStatus()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateDLCStatus(string dlcName = "")
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// As an explicit implementation, it is called only through an IFastAccess reference, since
		/// the button exposes no public SetFastValue.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
