using Ixtarex;
using System;
using Game;

namespace UserInterface.Screens
{
	using Engine;
	using Engine.UI;
	using Engine.UI.Controls;
	using Engine.UI.Flash;
	using Engine.UI.Flash.Display;
	using Engine.UI.Flash.Text;

	using Manhattan;
	using Game.DataTables;
	using Game.Audio;
	using Game.Localization;
	using Game.Utils;
	using Game.Player;
	using Game.Combat.Field;
	using Game.GameStandalones;
	using Game.LoadingStrategies;
	using Game.ServerDatas;
	using Game.ServerDatas.Reusables;
	using Game.ServerDatas.Enums;
	using Game.ServerDatas.Packages;
	using Game.IAP;
	using Game.Combat.Logic;
	using Game.Combat.Field.Characters.Operations;
	using Game.AnalyticsTest;
	using Game.AnalyticsTest.DAX;

	using UserInterface.Screens.VolumeManager;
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
