/*
 * Menu with three text fields (tf1, tf2, tf3), a panel and an OK button over a template
 * background. It has paired show and hide animation methods and an OK tap handler.
 */
namespace UserInterface.Screens
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Animation;
	using Ixtarex.Engine.UI.Animation.Easing;
	using Game.SaveData;
	using UserInterface.Components;

	public class Contact : UIMenu, IFastAccess
	{
		public Textfield tf1;
		public Textfield tf2;
		public Textfield tf3;
		public TemplateBg bg;
		public MovieClip panel;
		public UIButton btnOkay;
		/// <summary>
		/// Typed List&lt;object&gt;, so display objects of different kinds can be faded together.
		/// </summary>
		private List<object> fadeObjects;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnAddedToStage(object sender, EventArgs e)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartShowAnimation()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartHideAnimation()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BtnOkay_TouchTap(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Contact()
		{

		}
	}

}
