/*
 * A SocialEventButton typed on CollectionSagaMapEvent, with hitzone, iconDLC, bg and iconContainer
 * clip fields. It overrides the base button's UpdateStatus and has its own UpdateDLCStatus and
 * UpdateIcon steps. The constructor and each method are marked NoInlining, so the JIT keeps every
 * one a separate call.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;

namespace UserInterface.MovieClips
{
	public class ButtonSagaMapMilestoneEvent : SocialEventButton<Game.SocialEvents.ConcreteEvents.CollectionSagaMapEvent>, IFastAccess
	{
		public MovieClip hitzone;
		public MovieClip iconDLC;
		public BgButtonProgressEvent bg;
		public MovieClip iconContainer;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ButtonSagaMapMilestoneEvent()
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
		/// <summary>
		/// Being async void, it cannot be awaited by its callers, and an exception it throws does
		/// not come back to them.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private async void UpdateIcon()
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
