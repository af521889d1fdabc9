/*
 * Shows a menu with a single cancel button. It leaves by popping the menu stack, either when
 * cancel is tapped or when the game logic reports that a level is ending. Its visibility follows
 * the stack: it is shown when pushed and hidden when popped.
 */
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Screens;

using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls;
using Game.LevelEnd;
using UserInterface.Buttons;

#pragma warning disable 108 // new keyword hiding
namespace UserInterface.Screens
{
	public partial class RowClearerHelper : UIMenu
	{
		public MovieClip bgTop;
		public ButtonRowClearerActivated btnCancel;
		public MovieClip panel;
		public Textfield textDesc;

		public RowClearerHelper()
		{
			// The subscription is made at construction, so a level that ends while this menu is up
			// closes it without any player input.
			Root.Instance.GameLogic.OnLevelEnding += OnLevelEnding;
		}
		
		protected override void ChildrenInit()
		{

		}
		
		protected override void AddFocusedListeners()
		{
		
		}
		

		protected override void RemoveFocusedListeners()
		{

		}
		
		public override void OnAddedToStack(ViewsStackActionArgs<Menu> actionArgs)
		{
			Visible = true;
			base.OnAddedToStack(actionArgs);
		}

		public override void OnRemovedFromStack(ViewsStackActionArgs<Menu> actionArgs)
		{
			Visible = false;
			base.OnRemovedFromStack(actionArgs);
			// This runs after the base removal, so any transition registered for this menu is
			// dropped once the menu is off the stack.
			Main.TransitionManager.RemoveTransition(this);
		}

		public override void Show()
		{
			base.Show();
		}

		public override void Hide()
		{
			base.Hide();
		}

		void BtnCancel_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			Close();
		}

		void SetRedirections()
		{

		}

		void Close()
		{
			MenuStack.Instance.Pop();
		}
		
		private void OnLevelEnding(LevelEndSequence sequence)
		{
			Close();
		}
		
		public override InteractiveObject BackKeyHandler
		{
			get
			{
				return btnCancel;
			}
		}
	}
}
