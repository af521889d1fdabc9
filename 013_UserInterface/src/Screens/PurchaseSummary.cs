using System;
using System.Diagnostics;
using Game.Components;
using Game.LevelEnd;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;


#pragma warning disable 108 // new keyword hiding
namespace UserInterface.Screens
{
	public partial class PurchaseSummary : RewardScreen, IFastAccess
	{
		#region Variables
		public Textfield textTitle;
		public MovieClip textShadow;
		public Textfield textDesc;

		public Textfield textGoldAmount;
		public MovieClip iconGold;

		public MovieClip render;
		public MovieClip imageRender;
		public MovieClip ray;

		public UserInterface.Components.UIButton btnOk;

		public MovieClip bundleItems;

		public TemplateBg bg;
		public TemplateBg bgReward;

		// The gold reward's clips: the amount's box, its sparkle and the coin animation.
		public MovieClip mcItemInfo_0;
		public MovieClip dabloonFx;
		public MovieClip coinAnim;
		#endregion Variables
		
		#region Component Init
		public RewardSummaries.PurchaseSummaryInitializer Initializer
		{
			set { _initializer = value; }
		}
		
		RewardSummaries.PurchaseSummaryInitializer _initializer;

		public RewardSummaries.AssetLoader AssetLoader
		{
			set { _assetLoader = value; }
		}
		
		RewardSummaries.AssetLoader _assetLoader;

		public RewardSummaries.RewardShower RewardShower
		{
			set { _rewardShower = value; }
		}

		RewardSummaries.RewardShower _rewardShower;

		/// <summary>
		/// What the screen shows; the asset loaders read the store item from it.
		/// </summary>
		public RewardSummaries.Data data;

		#endregion Component Init
		
		#region Inits
		/// <summary>
		/// Init expects all three components to have been set through the write-only properties
		/// first. Only the initializer runs here; the asset loader waits for the stage and the
		/// reward shower waits for focus.
		/// </summary>
		protected override void Init()
		{
			Debug.Assert(_initializer != null);
			Debug.Assert(_assetLoader != null);
			Debug.Assert(_rewardShower != null);

			_initializer.InitScreen();
		}
		#endregion Inits
		
		#region LifeCycle
		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			_assetLoader.LoadAsset();
		}
		
		/// <summary>
		/// The reward shower is stopped before the base removal runs, so it does not keep running
		/// after the screen has left the stack.
		/// </summary>
		public override void OnRemovedFromStack(ViewsStackActionArgs<Menu> actionArgs)
		{
			_rewardShower.Stop();

			base.OnRemovedFromStack(actionArgs);

			AudioManager.Instance.OnEvent("hideUI");
		}


		public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
		{
			base.OnFocusIn(actionArgs);

			switch (_initializer)
			{
				case RewardSummaries.PurchaseSummaryInitializerModule _:
					// do nothing
					// we don't want to start the reward shower here
					break;
				case RewardSummaries.PurchaseSummaryInitializerKeyBundle _:
					// start reward shower only on the second time
					// when we get focus in, after remove from stack
					if (actionArgs != null)
						_rewardShower.ShowReward();
					break;
				// Any other initializer starts the reward shower on every focus-in, including the
				// first one.
				default:
					_rewardShower.ShowReward();
					break;
			}
		}
		#endregion LifeCycle
		
		#region Button Related
		/// <summary>
		/// The back key acts as the OK button.
		/// </summary>
		public override InteractiveObject BackKeyHandler
		{
			get
			{
				return btnOk;
			}
		}

		/// <summary>
		/// The listeners the screen keeps while it is on stage (the base menu's).
		/// </summary>
		public void AddRegularListeners()
		{
			AddBaseListeners();
		}

		/// <summary>
		/// The summary's animation is over (the player tapped OK): the screen closes.
		/// </summary>
		public void AnimationEnd()
		{
			KillMySelf();
		}
		#endregion Button Related
	}
}
