using Ixtarex;
using System;
using Game;

namespace UserInterface.Screens
{
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;

	using Manhattan;
	using Game.DataTables;
	using Game.Localization;
	using Game.Utils;

	using UserInterface.Components;


	/// <summary>
	/// Consent prompt with three description fields and a yes/no choice; SetDataCollection takes
	/// the choice as a single bool.
	/// </summary>
	public class DataCollection : UIMenu
	{
		public TemplateBg bg;
		public MovieClip bgPanel;
		public UITextField header;
		public Textfield textDesc1;
		public Textfield textDesc2;
		public Textfield textDesc3;
		public UIButton btnYes;
		public UIButton btnNo;

		private System.Collections.Generic.List<object> fadeObjects;

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
		}

		private void StartShowAnimation()
		{
		}

		private void ButtonYes_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}

		private void ButtonNo_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}

		private void SetDataCollection(bool isCollectData)
		{
		}

		private void Close()
		{
		}
	}
}
