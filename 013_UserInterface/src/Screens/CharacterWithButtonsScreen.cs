namespace UserInterface.Screens
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Runtime.CompilerServices;
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Util;
	using Game;
	using Game.DataTables;
	using Ixtarex.Engine;
	using UserInterface.Components;
	using Ixtarex.Engine.UI.Animation;
	using Ixtarex.Engine.UI.Animation.Easing;

	/// <summary>
	/// Dialog showing a character render with a title, a description and OK and close buttons.
	/// </summary>
	public class CharacterWithButtonsScreen : UIMenu, IFastAccess
	{
		public TemplateBg bg;
		
		public Textfield textTitle;
		
		public Textfield textDesc;
		
		public MovieClip render;
		
		public UIButton btnOk;
		
		public UIButton btnClose;

		private CancellationTokenSource cts;
		private TweenCancellationToken tcts;
		private List<object> fadeObjects;
		private string characterId;

		/// <summary>
		/// Description and CharacterId must always be given. TitleId, OkButtonLabelId and both
		/// touch actions default to null when left out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CharacterWithButtonsScreen(string Description, string CharacterId, string TitleId = null, string OkButtonLabelId = null, TouchEventHandler OkAction = null, TouchEventHandler CloseAction = null)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, EventArgs e)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnOk_TouchTap(object sender, TouchEventArgs touchEvent)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{

		}

		public override InteractiveObject BackKeyHandler { [MethodImpl(MethodImplOptions.NoInlining)] get => (base.BackKeyHandler); }
	}

}
