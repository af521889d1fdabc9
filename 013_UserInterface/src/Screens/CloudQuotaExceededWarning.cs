/*
 * Warning menu made of a template background, a title, two description text fields, a render clip
 * and an OK button. A show animation, an OK tap handler and a close step are declared alongside
 * its OnAddedToStage override.
 */
namespace UserInterface.Screens
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Collections.Generic;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Animation;
	using Ixtarex.Engine.UI.Animation.Easing;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Aspects;
	using UserInterface.Components;

	public class CloudQuotaExceededWarning : UIMenu, IFastAccess
	{
		public TemplateBg bg;
		public Textfield textTitle;
		public Textfield textDesc1;
		public Textfield textDesc2;
		public MovieClip render;
		public UIButton btnOkay;

		/// <summary>
		/// Typed List&lt;object&gt;, so it can hold display objects of different kinds together.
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
		private void ButtonOkay_TouchTap(object sender, TouchEventArgs touchEvent)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Close()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CloudQuotaExceededWarning()
		{

		}
	}

}
