/*
 * Shows an FAQ popup with two text fields and an OK button. On stage add, both fields go through
 * TextParser.CheckSpecialText, the fade list is built and OK is wired. The show animation fades
 * the background in over 250 ms and springs the panel with elastic easing, and OK passes the fade
 * list and panel to UIMenu.HandleRemovedFromStage.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;

namespace UserInterface.Screens
{
	public partial class FAQ : UIMenu
	{
		#region Properties
		
		public Ixtarex.Engine.UI.Flash.Text.Textfield tf1;
		public Ixtarex.Engine.UI.Flash.Text.Textfield tf2;
		public TemplateBg bg;
		public Ixtarex.Engine.UI.Flash.Display.MovieClip panel;
		public UIButton btnOkay;

		/// <summary>
		/// Holds only bg; the panel is animated apart from it.
		/// </summary>
		private List<object> fadeObjects;
		#endregion
		#region Methods
		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			base.OnAddedToStage(sender, e);

			TextParser.CheckSpecialText(tf1);
			TextParser.CheckSpecialText(tf2);
			
			// Built on stage add; the show and hide animations pass it on and need it to exist.
			fadeObjects = new List<object>
			{
				bg
			};

			btnOkay.AddEventListener(TouchEvent.TouchTap, BtnOkay_TouchTap);
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			base.OnRemovedFromStage(sender, e);
			btnOkay.RemoveEventListener(TouchEvent.TouchTap, BtnOkay_TouchTap);
		}

		private void StartShowAnimation()
		{
			Ixtarex.Engine.UI.Animation.IndividualTween.Begin(fadeObjects).Show(TimeSpan.FromMilliseconds(250));

			// Scales the panel from (400, 150, 100) down to (100, 100, 100) over 250 ms.
			Ixtarex.Engine.UI.Animation.IndividualTween.Begin(panel).Scale(new Ixtarex.Engine.Vector3(400f, 150f, 100f), new Ixtarex.Engine.Vector3(100f, 100f, 100f), TimeSpan.FromMilliseconds(250), Ixtarex.Engine.UI.Animation.EasingFunctionFactory.Elastic);
		}

		private void StartHideAnimation()
		{
			UIMenu.HandleRemovedFromStage(fadeObjects, panel);
		}
		
		private void BtnOkay_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			StartHideAnimation();
		}
		#endregion
	}

	public partial class FAQ : Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Same one-entry fast access map as the other screens; any other key throws on lookup.
		/// </summary>
		static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (__FastAccessMap == null) {
				__FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>
				{
					{ new Ixtarex.Aspects.FastTokenKey(-904260214, 1), 0 },
				};
			}
			switch (__FastAccessMap[new Ixtarex.Aspects.FastTokenKey(token,level)]) {
				case 0:
					OnAddedToStage(default(object), default(System.EventArgs));
					return ;
			}
		}
	}
}
