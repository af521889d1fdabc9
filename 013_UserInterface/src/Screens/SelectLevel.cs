/*
 * Lets the player pick an arcade level, starting from the save's current level and showing the
 * characters for the chosen one. The single and double arrows step one level per tap. Holding a
 * double arrow for a second starts a loop that jumps five levels per step until the touch ends.
 * Play starts the arcade game and slides the menu out, while Close reselects the last character
 * and pops the menu. Both paths unhook the button handlers as they leave.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Buttons;
using Game.Components;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using UserInterface.Components;
using UserInterface.MovieClips;

#pragma warning disable 108 // new keyword hiding
namespace UserInterface.Screens
{
	public partial class SelectLevel : UIMenu
	{
		public Textfield textTitle;
		public Textfield textDesc;
		public LevelAmount levelAmount;
		
		public ButtonArrow btnRight;
		public ButtonArrow btnLeft;
		public ButtonArrowDouble btnRightDouble;
		public ButtonArrowDouble btnLeftDouble;
		public UIButton btnPlay;
		public UIButton btnClose;

		public TemplateBg bg;
		public BgPanelLarge panel;

		public MovieClip render;
		public MovieClip renderLeft;
		public MovieClip renderRight;
		
		private GameObject[] objCharacters;
		private string[] strCharacters;

		private PlayerSave playerSave;

		private int currentLevel = 0;

		private readonly List<object> fadeObjects = new List<object>();
		private DateTimeOffset holdStartTime;
		private TimeSpan HoldTime;
		private int ChangeLevelHoldTime;
		/// <summary>
		/// Both double arrows share this flag. A touch end on this menu clears it, which stops both
		/// the pending hold timer and the repeat loop.
		/// </summary>
		private bool isHolding;
		
		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			btnLeft.TouchTap += this.BtnLeft_TouchTap;
			btnRight.TouchTap += this.BtnRigth_TouchTap;

			btnLeftDouble.TouchTap += this.BtnLeftDouble_TouchTap;
			btnRightDouble.TouchTap += this.BtnRigthDouble_TouchTap;

			btnLeftDouble.TouchBegin += this.BtnLeftDouble_TouchBegin;
			btnRightDouble.TouchBegin += this.BtnRigthDouble_TouchBegin;

			btnPlay.TouchTap += this.BtnPlay_TouchTap;
			btnClose.TouchTap += this.BtnClose_TouchTap;

			// currentLevel is one-based, so setUpCharacters always gets it minus one.
			currentLevel = playerSave.CurrentMode.CurrentLevel;

			StartShowAnimation();
			SetFocus(this);
		}

		private void StartShowAnimation()
		{
			setUpCharacters(currentLevel - 1);
		}

		private void BtnRigth_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			IncrementLevel();
		}

		private void BtnLeft_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			DecrementLevel();
		}

		private void BtnRigthDouble_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			IncrementLevel();
		}

		private void BtnLeftDouble_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			DecrementLevel();
		}

		private void BtnRigthDouble_TouchBegin(object sender, TouchEventArgs touchEvent)
		{
			isHolding = true;

			// start hold
			holdStartTime = DateTimeOffset.Now;

			// Each tick checks whether the press is still held. If the touch has ended, the timer
			// stops itself; otherwise, once a full second has passed, it stops and hands over to
			// the repeat loop.
			var timer = new Ixtarex.Engine.UI.Flash.Display.Timer(1000);
			timer.Tick += BtnRightDouble_Holding;
			timer.Start();

			// The end listener sits on the menu rather than the button, and it unhooks itself the
			// first time it runs.
			this.TouchEnd += BtnRightDouble_HoldEnd;
		}

		private void BtnRightDouble_Holding(object sender, EventArgs e)
		{
			if (!isHolding)
			{
				var timer = (Ixtarex.Engine.UI.Flash.Display.Timer)sender;
				timer.Stop();
				timer.Tick -= BtnRightDouble_Holding;
				return;
			}

			HoldTime = DateTimeOffset.Now - holdStartTime;
			if (HoldTime.TotalSeconds >= 1)
			{
				var timer = (Ixtarex.Engine.UI.Flash.Display.Timer)sender;
				timer.Stop();
				timer.Tick -= BtnRightDouble_Holding;
				StartHoldingLevelChange(true);
			}
		}

		private void BtnRightDouble_HoldEnd(object sender, TouchEventArgs touchEvent)
		{
			isHolding = false;
			this.TouchEnd -= BtnRightDouble_HoldEnd;
		}

		private void BtnLeftDouble_TouchBegin(object sender, TouchEventArgs touchEvent)
		{
			isHolding = true;

			// start hold
			holdStartTime = DateTimeOffset.Now;

			var timer = new Ixtarex.Engine.UI.Flash.Display.Timer(1000);
			timer.Tick += BtnLeftDouble_Holding;
			timer.Start();

			this.TouchEnd += BtnLeftDouble_HoldEnd;
		}

		private void BtnLeftDouble_Holding(object sender, EventArgs e)
		{
			if (!isHolding)
			{
				var timer = (Ixtarex.Engine.UI.Flash.Display.Timer)sender;
				timer.Stop();
				timer.Tick -= BtnLeftDouble_Holding;
				return;
			}

			HoldTime = DateTimeOffset.Now - holdStartTime;
			if (HoldTime.TotalSeconds >= 1)
			{
				var timer = (Ixtarex.Engine.UI.Flash.Display.Timer)sender;
				timer.Stop();
				timer.Tick -= BtnLeftDouble_Holding;
				StartHoldingLevelChange(false);
			}
		}

		private void BtnLeftDouble_HoldEnd(object sender, TouchEventArgs touchEvent)
		{
			isHolding = false;
			this.TouchEnd -= BtnLeftDouble_HoldEnd;
		}

		async void StartHoldingLevelChange(bool isIncreasing)
		{
			// Traced from ChangeLevelHoldTime 0: the first pass moves five levels, sets it to 1
			// and waits 30 ms. The second finds 1 not equal to 30, resets it to 0 and waits 60 ms.
			// Later passes wait 90, 120 and so on, so the jumps slow down the longer the press
			// lasts.
			var latestChange = ChangeLevelHoldTime;
			while (isHolding)
			{
				if (isIncreasing)
				{
					IncrementLevel(5);
				}
				else
				{
					DecrementLevel(5);
				}

				ChangeLevelHoldTime = ChangeLevelHoldTime == latestChange ? ++ChangeLevelHoldTime : 0;

				if (ChangeLevelHoldTime >= 4)
				{
					latestChange = (int)(latestChange + 3f);
				}

				latestChange = (int)(latestChange + 30f);
				// isHolding is only rechecked after each wait, so a release ends the loop at the
				// next check.
				await Task.Delay(latestChange);
			}

			// Reset so the next hold starts from zero.
			ChangeLevelHoldTime = 0;
		}

		private void DecrementLevel(int amount = 1)
		{
			// Clamped at level 1, so from level 3 a five-level step gives 1.
			currentLevel = Math.Max(1, currentLevel - amount);
			setUpCharacters(currentLevel - 1);
		}

		private void IncrementLevel(int amount = 1)
		{
			// The upper bound is the lower of one past the completed level and the arcade unlock
			// count. With 7 completed, current 5 and a step of 5, the first Min gives 8, and an
			// unlock count of 6 then cuts it to 6.
			currentLevel = Math.Min(playerSave.CurrentMode.CompletedLevel + 1, currentLevel + amount);
			currentLevel = Math.Min((int)GameLogicForPresentation.Instance.GetArcadeUnlockLevels(), currentLevel);
			setUpCharacters(currentLevel - 1);
		}

		private void BtnPlay_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			StartGame();
		}

		private async void HideTransitionPlay()
		{
			var message = new GotoMessage()
			{
				ID = "IDS_ARCADE_GAME"
			};

			MenuStack.Instance.Push(message);

			// Waits a quarter second after pushing the game screen before the character clip
			// starts moving.
			await Task.Delay(TimeSpan.FromSeconds(0.25));

			MovieClip renderDave = (MovieClip) render["dave"];
			// The target is halfway between the clip and the point at 20% of screen width and full
			// screen height. With x at 400 and a width of 1000, the new x is 300.
			Vector2 newPosition =
				new Vector2(
					(renderDave.x + Main.SCREEN_WIDTH * 0.2f) * 0.5f,
					(renderDave.y + Main.SCREEN_HEIGHT) * 0.5f);
			// to though's Character Animation:
			// Slides down if the character reach his final position before arriving on the opposite margin 
			// else, continues to the margin like he decided now to go to the opposite direction
			Tweener.PositionCalculationType prevConfig = Tweener.GetPositionCalculationType();
			// The simple calculation is set only around BeginAnimation, and the previous mode is
			// restored right after, so other tweens keep their setting.
			Tweener.SetPositionCalculationType(Tweener.PositionCalculationType.SimpleCalculation);

			AnimEngine.Instance.BeginAnimation(
				new List<object>() {renderDave, MenuStack.Instance.BottomStaticClip},
				new ObjInfo.Builder().PosAbs(newPosition).Build(),
				AnimType.PositionAbsolute, Tweener.TransitionType.linear,
				1000, 0);

			Tweener.SetPositionCalculationType(prevConfig);
		}

		private async void StartGame()
		{
			// The level goes in as a zero-based ushort. The callback runs the menu exit, and any
			// exception thrown inside it is swallowed there.
			GameLogicForPresentation.Instance.StartLevelGame_New_View(
				GameStates.GAMEPLAY_ARCADE,
				true,
				false,
				(ushort) (currentLevel - 1),
				false, () =>
				{
					try
					{
						RemoveBtnFunction();
						var transition = new SlideServiceMenuOut(true);
						Main.Instance.IgnoreInput = true;
						
						MenuStack.Instance.Pop(transition);

						HideTransitionPlay();
					}

					catch (Exception e)
					{
					}
				});
		}

		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// The fade and the character reselect start together, and the fade is not awaited.
			StartHideAnimationClose();
			HideTransitionClose();
		}

		private void StartHideAnimationClose()
		{
			AnimEngine.Instance.BeginAnimation(fadeObjects,
				new ObjInfo.Builder().PropAlpha(0).Build(),
				AnimType.AlphaFromTo,
				Tweener.TransitionType.linear,
				500,
				0);
		}

		private async void HideTransitionClose()
		{
			try
			{
				// The finally block unhooks the buttons and pops the menu even if selecting the
				// character throws.
				await GameLogicForPresentation.Instance.SelectCharacter(playerSave.CurrentMode.LastSelectedCharacterType);
			}
			finally
			{
				RemoveBtnFunction();
				MenuStack.Instance.Pop(new SlideMenuOut(true));
			}
		}

		private void RemoveBtnFunction()
		{
			btnLeft.TouchTap -= this.BtnLeft_TouchTap;
			btnRight.TouchTap -= this.BtnRigth_TouchTap;

			btnLeftDouble.TouchTap -= this.BtnLeftDouble_TouchTap;
			btnRightDouble.TouchTap -= this.BtnRigthDouble_TouchTap;

			btnLeftDouble.TouchBegin -= this.BtnLeftDouble_TouchBegin;
			btnRightDouble.TouchBegin -= this.BtnRigthDouble_TouchBegin;

			btnPlay.TouchTap -= this.BtnPlay_TouchTap;
			btnClose.TouchTap -= this.BtnClose_TouchTap;
		}

		protected override void OnResize(object sender, EventArgs e)
		{
			base.OnResize(sender, e);
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			Destroy();
		}
	}
}
