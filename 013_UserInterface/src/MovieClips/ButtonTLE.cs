/*
 * A SocialEventButton typed on BattlePassProgressEvent, with hitzone, iconContainer,
 * iconNotification, iconDLC, fxAnim and life fields. Besides its UpdateStatus override, it has
 * handlers for layout start, a change of event, the main menu's buttons being shown and a new
 * score. It also has a subscribe and unsubscribe pair around one score subscription, and steps for
 * the notification mark, the icon and the DLC status. The constructor and each method are marked
 * NoInlining.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;

namespace UserInterface.MovieClips
{
	public class ButtonTLE : SocialEventButton<Game.SocialEvents.ConcreteEvents.BattlePassProgressEvent>, IFastAccess
	{
		public MovieClip hitzone;
		public MovieClip iconContainer;
		public MovieClip iconNotification;
		public MovieClip iconDLC;
		public MovieClip fxAnim;
		public ButtonEventLife life;
		private bool locked;
		/// <summary>
		/// Disposing it, as with any IDisposable, releases what it holds; storing a new one here
		/// drops the only reference to the old one.
		/// </summary>
		private IDisposable scoreChangedSubscription;
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ButtonTLE()
		{
		}
		/// <summary>
		/// Has the (sender, EventArgs) shape of a standard .NET event handler.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ButtonTLE_LayoutBegin(object sender, EventArgs e)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnEventChanged(Game.SocialEvents.ConcreteEvents.BattlePassProgressEvent @event)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SubscribeOnScoreChanged(Game.SocialEvents.ConcreteEvents.BattlePassProgressEvent @event)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UnsubscribeOnScoreChanged()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnMainMenuButtonsShown()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnScoreChanged(int newScore)
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void UpdateStatus()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateIconNotificationMark()
		{
		}
		/// <summary>
		/// Being async void, it cannot be awaited, and its exceptions do not reach its callers.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private async void UpdateIcon()
		{
		}
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateDLCStatus(string dlcName = "")
		{
		}
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// As an explicit interface implementation, it is reachable only through an IFastAccess
		/// reference, not as a public member of the button.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
