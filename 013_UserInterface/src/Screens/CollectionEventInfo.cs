/*
 * Info menu for a collection event, laid out as a template background, a title, arrow, reward and
 * content clips, a CollectionEventProgressBar and a close button. Close taps go to
 * BtnClose_TouchTap, and back-key handling is taken from the base UIMenu.
 */
namespace UserInterface.Screens
{
	using System;
	using System.Runtime.CompilerServices;
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Animation;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Text;
	using UserInterface.Components;
	using UserInterface.MovieClips;

	public class CollectionEventInfo : UIMenu, IFastAccess
	{
		public TemplateBg bg;
		public Textfield textTitle;
		public MovieClip arrow;
		public MovieClip reward;
		public MovieClip content;
		public CollectionEventProgressBar progressBar;
		public UIButton btnClose;
		/// <summary>
		/// A fixed-length GameObject array, unlike the growable List&lt;object&gt; fade collections
		/// of the other screens here.
		/// </summary>
		private GameObject[] fadeObjects;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, EventArgs e)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{

		}
		
		public override InteractiveObject BackKeyHandler { [MethodImpl(MethodImplOptions.NoInlining)] get => (base.BackKeyHandler); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CollectionEventInfo()
		{

		}
	}

}
