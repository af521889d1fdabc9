/*
 * Helper menu for the column clearer, shown with a top background, a panel, a description and a
 * cancel button of type ButtonColumnClearerActivated. It overrides the menu's child setup, the
 * focused-listener add and remove pair, the stack add and remove hooks, and Show and Hide.
 * OnLevelEnding takes a LevelEndSequence and sits beside the cancel tap handler and Close.
 */
namespace UserInterface.Screens
{
	using System.Runtime.CompilerServices;
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Text;
	using Game;
	using Game.LevelEnd;
	using UserInterface.Buttons;
	using UserInterface.Components;

	public class ColumnClearerHelper : UIMenu, IFastAccess
	{
		public MovieClip bgTop;
		public ButtonColumnClearerActivated btnCancel;
		public MovieClip panel;
		public Textfield textDesc;


		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColumnClearerHelper()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void ChildrenInit()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void AddFocusedListeners()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RemoveFocusedListeners()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnAddedToStack(ViewsStackActionArgs<Menu> actionArgs)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnRemovedFromStack(ViewsStackActionArgs<Menu> actionArgs)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Show()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Hide()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnCancel_TouchTap(object sender, TouchEventArgs touchEvent)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRedirections()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Close()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLevelEnding(LevelEndSequence sequence)
		{

		}


		/// <summary>
		/// Returns base.BackKeyHandler unchanged, so the back key behaves as on the base UIMenu.
		/// </summary>
		public override InteractiveObject BackKeyHandler { [MethodImpl(MethodImplOptions.NoInlining)] get => (base.BackKeyHandler); }
	}

}
