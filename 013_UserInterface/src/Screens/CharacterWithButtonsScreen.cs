/*
 * Dialog with a character render that shows a caller-supplied description and, when ids are given,
 * a localized title and OK label; the caller also decides what OK and close do. The constructor
 * only stores its arguments. OnAddedToStage applies them and subscribes the buttons, and
 * OnRemovedFromStage unsubscribes exactly what was subscribed. Tapping OK runs the optional OK
 * action and then removes the screen through KillMySelf.
 */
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
		private readonly string description;
		private readonly string titleId;
		private readonly string okButtonLabelId;
		private readonly TouchEventHandler okAction;
		private readonly TouchEventHandler closeAction;

		/// <summary>
		/// The arguments are only stored here, and no display object is touched until the screen
		/// reaches the stage. A null TitleId or OkButtonLabelId leaves that text unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CharacterWithButtonsScreen(string Description, string CharacterId, string TitleId = null, string OkButtonLabelId = null, TouchEventHandler OkAction = null, TouchEventHandler CloseAction = null)
		{
			description = Description;
			characterId = CharacterId;
			titleId = TitleId;
			okButtonLabelId = OkButtonLabelId;
			okAction = OkAction;
			closeAction = CloseAction;
		}

		/// <summary>
		/// Shows the description, and the title and OK label of the ids given; the OK button and
		/// the close button (with its action) start listening.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			// The description is shown as given, without a Localization lookup, unlike the title
			// and the OK label.
			textDesc.Text = description;
			if (titleId != null)
				textTitle.Text = Localization.Get(titleId);
			if (okButtonLabelId != null)
				btnOk.Label = Localization.Get(okButtonLabelId);
			btnOk.TouchTap += BtnOk_TouchTap;
			// With no close action, nothing is attached to btnClose here.
			if (closeAction != null)
				btnClose.TouchTap += closeAction;
		}

		/// <summary>
		/// OK runs its action, then closes the screen.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnOk_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// A null OK action is skipped, so OK still closes the screen.
			okAction?.Invoke(sender, touchEvent);
			KillMySelf(sender);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			// Removal mirrors the subscriptions made in OnAddedToStage, so adding the screen to
			// the stage again does not attach the handlers twice.
			btnOk.TouchTap -= BtnOk_TouchTap;
			if (closeAction != null)
				btnClose.TouchTap -= closeAction;
		}

		public override InteractiveObject BackKeyHandler { [MethodImpl(MethodImplOptions.NoInlining)] get => (base.BackKeyHandler); }
	}

}
