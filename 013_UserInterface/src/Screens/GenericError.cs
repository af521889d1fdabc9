/*
 * Shows an error dialog whose OK button, or the back key, closes it through GenericDialogView. The
 * constructor hands this screen and the message to a _CloseTask component on a new GameObject. On
 * stage add, the screen renews its cancellation source, centres its pivot, makes "crewardscreen"
 * visible and builds the fade list. It also scales render to 1.3 and keeps it hidden.
 */
using System;
using System.Collections.Generic;



using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using Game.Localization;
using System.Threading;

using UserInterface.Components;


namespace UserInterface.Screens
{
	public partial class GenericError : UIMenu
	{
		#region Properties

		private EmbeddedAnimatorComponent crabAnimator;
		private string[] crabAnimationClips;
		private int currentCrabAnimationClipIndex;

		/// <summary>
		/// Renewed on every stage add.
		/// </summary>
		private CancellationTokenSource cts;

		public TemplateBg bg;
		public Ixtarex.Engine.UI.Flash.Text.Textfield textTitle;
		public Ixtarex.Engine.UI.Flash.Text.Textfield textDesc;
		
		public MovieClip render;
		public UIButton btnOk;
		
		private List<GameObject> fadeObjects;
		
		#endregion

		#region Constructors

		public GenericError(string message)
		{
			GameObject go = new GameObject("GenericErrorCloseTask");
			go.AddComponent<_CloseTask>().Setup(this, message);
		}
		#endregion
		#region Methods

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			base.OnAddedToStage(sender, e);
			// Any earlier source is cancelled and disposed before the new one is made, so only one
			// is live after each stage add.
			if (cts != null)
            {
                cts.Cancel();
                cts.Dispose();
            }
            cts = new CancellationTokenSource();
            Pivot = new Vector2(0.5f, 0.5f);
            GameLoadSceneMgr.SetVisible("crewardscreen", true);
            // The background and render are grouped for fading.
            fadeObjects = new List<GameObject>()
            {
                bg,
                render,
            };

			render.Scale3D = new Vector3(1.3f, 1.3f, 1.3f);
			render.Visible = false;
			btnOk.AddEventListener(TouchEvent.TouchTap, BtnOk_TouchTap);
		}

		private void BtnOk_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			GenericDialogView.OnCloseDialogView();
		}

		/// <summary>
		/// Moves to the next clip and wraps around: with 3 clips, index 2 becomes 0. The task
		/// returned by Play is discarded.
		/// </summary>
		private void CrabAnimator_EventHandlers(object sender, AnimatorEventArgs e)
		{
			currentCrabAnimationClipIndex = (currentCrabAnimationClipIndex + 1) % crabAnimationClips.Length;
			_ = crabAnimator.Play(crabAnimationClips[currentCrabAnimationClipIndex]);
		}

		protected override void OnResize(object sender, EventArgs e)
        {
            base.OnResize(sender, e);
        }

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			base.OnRemovedFromStage(sender, e);
			btnOk.RemoveEventListener(TouchEvent.TouchTap, BtnOk_TouchTap);
		}

		/// <summary>
		/// Returns btnOk as the back-key target.
		/// </summary>
		public override InteractiveObject BackKeyHandler
		{
			get
			{
				return btnOk;
			}
		}
		#endregion
	}


	public partial class GenericError : Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Same fast access map as the other screens: a single entry runs OnAddedToStage, and
		/// unknown keys throw.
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
