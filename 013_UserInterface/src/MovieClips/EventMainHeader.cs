/*
 * Drives the header of an event screen. Its parts are a free reward text and render, a
 * completed-event title and description, a battle pass button, a check button, a tier label and a
 * notification icon. Public entry points are UpdateHeader and SetCustomUpdater, which takes an
 * IEventMainHeaderUpdater for the private updater field. Each of the two updater classes exposes a
 * header property that points back to an EventMainHeader.
 */
using System.Runtime.CompilerServices;
using System;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Logs;
using UserInterface.Components;
using Game;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.MovieClips
{
	public class EventMainHeader : Control,IFastAccess
	{
		public Textfield textFreeReward;
		
		public Textfield textEventCompletedTitle;
		
		public Textfield textEventCompletedDesc;
		
		public BattlePassButton battlePassButton;
		
		public MovieClip renderFreeReward;
		
		public UIButton btnCheck;
		
		public IconEventTier tier;
		
		public MovieClip iconNotification;
		
		private IEventMainHeaderUpdater updater;
		
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		/// <summary>
		/// The parameter shares its name with the private field, so an assignment inside this
		/// method has to be written as this.updater.
		/// </summary>
		public void SetCustomUpdater(IEventMainHeaderUpdater updater)
		{
		}
		
		private void EventMainHeader_AddedToStage(object sender, EventArgs e)
		{
		}
		
		public void UpdateHeader()
		{
		}
		
		private void BtnCheck_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}
		
		static System.Collections.Generic.Dictionary<FastTokenKey,int> __FastAccessMap;
	}
}
