/*
 * Shows save slots filled from cloud data and lets the player delete one slot or all of them.
 * RefreshPanelData asks ICloudManager for availability and then for all saves, and
 * OnLoadDataCompleted sorts them into the panels. Tapping a panel opens confirmPanel, and the
 * delete paths reload the list when they finish. While a load or delete runs,
 * selfMenu.ActionBackKeyListen stays true, and it is set back to false when the work ends.
 * SkillChargeHelper is an in-game overlay tied to the skill charge booster, and it is popped when
 * the level ends.
 */
namespace UserInterface.Screens
{
	using System.Collections.Generic;
	using Game;
	using Game.Boosters;
	using Game.Components;
	using Game.iCloud;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Text;
	using MovieClips;
	using UserInterface.Components;
	using Utils;
	using Game.Scripts.Events;
	using static UserInterface.Screens.MainMenu;

	public class SelectSaveData : UIMenu
	{
		/// <summary>
		/// Together with btnCloseIsVisible and the German language setting, this decides whether a
		/// delete tap only reveals a confirm button instead of acting.
		/// </summary>
		public bool fromConflictMenu { get; private set; }

		public TemplateBg		bg;
		public Textfield		textTitle;
		public Textfield		textDesc;
		/// <summary>
		/// SelectedData is the index of the tapped panel in this list, and sorted save entry i is
		/// shown in panels[i].
		/// </summary>
		public List<SaveDataPanel> 			panels;

		public SaveDataPanel	panelTop;
		public SaveDataPanel	panelMiddle;
		public SaveDataPanel	panelBottom;

		public UIButton			btnDeleteAllSaveData;
		public UIButton			btnClose;

		public SaveDataDeleteConfirmation 		confirmPanel;

		/// <summary>
		/// Set by PanelTouchTap, and StartHandleDeleteData deletes the file of
		/// panels[SelectedData].
		/// </summary>
		public int SelectedData { get; private set; }

		private List<object>	fadeObjects			= new List<object>();

		public bool btnCloseIsVisible = false;
		/// <summary>
		/// Makes StartShowAnimation run once; it is reset only when the fade-out in
		/// OnRemovedFromStage finishes.
		/// </summary>
		private bool startAnimationShown			= false;
		/// <summary>
		/// True when at least one slot holds a successful or invalid save, meaning there is
		/// something to delete; the delete-all button's visibility and intro tween both read it.
		/// </summary>
		private bool needShowDeleteAllButton	= false;

		/// <summary>
		/// Assigned only in RefreshPanelData, so both delete paths need a refresh to have happened
		/// first.
		/// </summary>
		private ICloudManager	iManager;

		public SelectSaveData(bool showCloseButton = false, bool fromConflictMenu = false)
		{
			this.btnCloseIsVisible = showCloseButton;
			this.fromConflictMenu = fromConflictMenu;
		}

		private PlayerSaveStorage PlayerSaveStorage { get { return PlayerSaveStorage.instance; } }

		/// <summary>
		/// Items are hidden and set to alpha 0 before the intro starts, because each intro step
		/// only tweens an object whose alpha is still 0.
		/// </summary>
		protected override void OnAddedToStage(object sender, System.EventArgs e)
		{
			base.OnAddedToStage(sender, e);

			this.confirmPanel.Hide();

			PanelPosition();
			HideAllItems();
			StartShowAnimation();
		}

		/// <summary>
		/// Panels are reset to a loading state only when the cloud is available. If it is not, the
		/// panels keep whatever they showed before.
		/// </summary>
		public void RefreshPanelData()
		{
			// disable back key, so player can't go to other screen when loading data is in progress
			this.selfMenu.ActionBackKeyListen = true;

			iManager = ManagerLocator.Get<ICloudManager>();
			this.iManager.RefreshAvailability(()=>
			{
				if (this.iManager.IsAvailable)
				{
					for (var i = 0; i < this.panels.Count; i++)
					{
						this.panels[i].Reset();
						this.panels[i].Loading();
					}

					this.iManager.LoadAllData((loadedData) =>
					{
						OnLoadDataCompleted(loadedData);
					});
				}
				else
				{
					// enable back key
					this.selfMenu.ActionBackKeyListen = false;
				}
			});
		}

		/// <summary>
		/// Copies the array before sorting so the caller's array keeps its order. A null list, or
		/// fewer entries than panels, skips the extra panels, so they stay as RefreshPanelData left
		/// them; for example, two entries and three panels leave panel 2 loading.
		/// </summary>
		private void OnLoadDataCompleted(LoadedSaveData[] saveDataList)
		{
			this.needShowDeleteAllButton = false;

			var sortedData = saveDataList != null ? new List<LoadedSaveData>(saveDataList) : null;
			if (sortedData != null)
			{
				sortedData.Sort(ICloudManager.SortSaveData);
			}

			for (int i = 0; i < this.panels.Count; i++)
			{
				if (sortedData == null || i >= sortedData.Count)
				{
					continue;
				}

				// Successful loads show their data. Unavailable, failed and missing files show an
				// empty slot with its index and file name. Invalid or unknown results show the
				// slot as invalid.
				switch (sortedData[i].LoadResult)
				{
					case LoadSaveDataResult.Success:
						this.panels[i].SetPanelData(sortedData[i]);
						this.needShowDeleteAllButton = true;
						break;

					case LoadSaveDataResult.iCloudUnavailable:
					case LoadSaveDataResult.LoadingFailed:
					case LoadSaveDataResult.FileNotExisted:
						this.panels[i].ShowEmpty(i, sortedData[i].fileName);
						break;

					case LoadSaveDataResult.FileInvalid:
						this.panels[i].ShowInvalid();
						this.needShowDeleteAllButton = true;
						break;

					default:
						this.panels[i].ShowInvalid();
						this.needShowDeleteAllButton = true;
						break;
				}
			}

			// The button is shown or hidden here even if the intro tween for it has not run yet.
			this.btnDeleteAllSaveData.SetVisible(this.needShowDeleteAllButton);

			// enable back key
			this.selfMenu.ActionBackKeyListen = false;
		}

		public void StartHandleDeleteData()
		{
			// Ignored while a file transfer is downloading, so nothing changes mid-download.
			if (FileTransferManager.instance.Downloading)
			{
				return;
			}

			// disable back key, so player can't go to other screen when deleting data is in progress
			this.selfMenu.ActionBackKeyListen = true;
			this.iManager.DeleteData(this.panels[SelectedData].FileName, (fileName) =>
			{
				OnDeleteDataCompleted(fileName);
			});
		}

		/// <summary>
		/// Starts the handle delete all data.
		/// </summary>
		public void StartHandleDeleteAllData()
		{
			// Same download guard as the single delete. On completion, every panel's file is
			// reported as deleted and the list reloads.
			if (FileTransferManager.instance.Downloading)
			{
				return;
			}

			// disable back key, so player can't go to other screen when deleting data is in progress
			this.selfMenu.ActionBackKeyListen = true;

			iManager.StartDeleteAllSaveData(() =>
			{
				OnDeleteAllSaveDataCompleted();
			});
		}

		/// <summary>
		/// Tells PlayerSaveStorage the file is gone before reloading the panels from the cloud.
		/// </summary>
		private void OnDeleteDataCompleted(string fileName)
		{
			PlayerSaveStorage.SaveDataDeleted(fileName);
			RefreshPanelData();
		}

		private void OnDeleteAllSaveDataCompleted()
		{
			// Reports every panel's file name, including slots that were already empty.
			for (int i = 0; i < this.panels.Count; i++)
			{
				PlayerSaveStorage.SaveDataDeleted(this.panels[i].FileName);
			}

			RefreshPanelData();
		}

		private void HideAllItems()
		{
			for (int i = 0; i < this.panels.Count; i++)
			{
				this.panels[i].SetVisible(false);
			}

			this.btnDeleteAllSaveData.SetVisible(false);

			this.bg.alpha = 0;
			this.textTitle.alpha = 0;
		}

		/// <summary>
		/// Chains the intro. The background tween starts first. Then the bottom panel fades in;
		/// when it finishes, the middle panel and the delete-all button start; when the middle
		/// finishes, the top panel starts; and when the top finishes, the title starts. Each step
		/// sets its object's alpha to 1 on completion.
		/// </summary>
		private void StartShowAnimation()
		{
			if (!startAnimationShown)
			{
				startAnimationShown = true;

				this.stage.CallbackOrPerformTweenAsync(AnimUtils.ShowBg(bg, 0f, 0.8f), () => 
				{
				});

				var showPanelsCallback = new Callback(() =>
				{
					var showBtnDeleteAllCallback = new Callback(() =>
					{
						// The button scales in only if something can be deleted at that moment;
						// alpha acts as the done marker, even though the tween animates scale.
						if (this.btnDeleteAllSaveData.alpha == 0 && this.needShowDeleteAllButton)
						{
							this.stage.CallbackOrPerformTweenAsync(Anim.ScaleTo(btnDeleteAllSaveData, 1f, 1f, 0.15f, InterpolatingType.NONE, 0f), () =>
							{
								this.btnDeleteAllSaveData.alpha = 1;
							});
						}
					}, () => this.btnDeleteAllSaveData.alpha == 1);

					var showTextTitleCallback = new Callback(() =>
					{
						if (this.textTitle.alpha == 0)
						{
							this.stage.CallbackOrPerformTweenAsync(AnimUtils.ShowText(textTitle, 0f, 0.5f), () =>
							{
								this.textTitle.alpha = 1;
							});
						}
					}, () => this.textTitle.alpha == 1);

					var showTopPanelCallback = new Callback(() =>
					{
						if (this.panelTop.alpha == 0)
						{
							this.stage.CallbackOrPerformTweenAsync(AnimUtils.ShowSaveDataPanel(panelTop, 0.0f, 0.7f), () =>
							{
								this.panelTop.alpha = 1;
								showTextTitleCallback.Perform();
							});
						}
					}, () => this.panelTop.alpha == 1);

					var showMidPanelCallback = new Callback(() =>
					{
						if (this.panelMiddle.alpha == 0)
						{
							this.stage.CallbackOrPerformTweenAsync(AnimUtils.ShowSaveDataPanel(panelMiddle, 0f, 0.7f), () =>
							{
								this.panelMiddle.alpha = 1;
								showTopPanelCallback.Perform();
							});
						}
					}, () => this.panelMiddle.alpha == 1);

					var showBotPanelCallback = new Callback(() =>
					{
						if (this.panelBottom.alpha == 0)
						{
							this.stage.CallbackOrPerformTweenAsync(AnimUtils.ShowSaveDataPanel(panelBottom, 0f, 0.7f), () =>
							{
								this.panelBottom.alpha = 1;
								showMidPanelCallback.Perform();
								showBtnDeleteAllCallback.Perform();
							});
						}
					}, () => this.panelBottom.alpha == 1);
					showBotPanelCallback.Perform();

				}, () => this.bg.alpha == 1);
				showPanelsCallback.Perform();
			}
		}

		/// <summary>
		/// All three hit zones forward to PanelTouchTap with their own panel.
		/// </summary>
		private void PanelTopHitzone_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			PanelTouchTap(panelTop);
		}

		private void PanelMiddleHitzone_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			PanelTouchTap(panelMiddle);
		}

		private void PanelBottomHitzone_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			PanelTouchTap(panelBottom);
		}

		/// <summary>
		/// Blocked while downloading. Otherwise it records the panel's index and fills the confirm
		/// panel with that slot's name, time and state.
		/// </summary>
		private void PanelTouchTap(SaveDataPanel panel)
		{
			if (FileTransferManager.instance.Downloading)
			{
				return;
			}

			SelectedData = this.panels.IndexOf(panel);
			this.confirmPanel.Display(SelectedData, panel.FileName, panel.SaveTime, panel.IsEmpty, panel.IsInvalid, panel.InStoryMode);

			// In German, when opened from the conflict menu or without a close button, the confirm
			// Yes button starts at scale 0. It is made visible and scaled to 1 over 0.3 s, then
			// SIZECHANGE is dispatched.
			if (LocalizedConst.Current == LanguageCode.GERMAN && (this.fromConflictMenu || !this.btnCloseIsVisible))
			{
				if (this.confirmPanel.btnYes.scaleX == 0)
				{
					this.confirmPanel.btnYes.SetVisible(true);
					this.stage.CallbackOrPerformTweenAsync(Anim.ScaleTo(this.confirmPanel.btnYes, 1f, 1f, 0.3f, InterpolatingType.NONE, 0f), 
						() =>
						{
							DispatchEvent(new UIEvent(UIEvent.SIZECHANGE));
						});
				}
			}
		}

		private void BtnDelete_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			if (FileTransferManager.instance.Downloading)
			{
				return;
			}

			// In the same German case, this tap only reveals the Yes button and returns without
			// deleting.
			if (LocalizedConst.Current == LanguageCode.GERMAN && (this.fromConflictMenu || !this.btnCloseIsVisible))
			{
				if (this.confirmPanel.btnYes.scaleX == 0)
				{
					this.confirmPanel.btnYes.SetVisible(true);
					this.stage.CallbackOrPerformTweenAsync(Anim.ScaleTo(this.confirmPanel.btnYes, 1f, 1f, 0.3f, InterpolatingType.NONE, 0f), 
						() =>
						{
							DispatchEvent(new UIEvent(UIEvent.SIZECHANGE));
						});
				}

				return;
			}

			StartHandleDeleteData();
		}

		private void BtnDeleteAllSaveData_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			if (FileTransferManager.instance.Downloading)
			{
				return;
			}

			// Same reveal-and-return rule as BtnDelete_TouchTap, applied to the confirm panel's
			// delete-all button.
			if (LocalizedConst.Current == LanguageCode.GERMAN && (this.fromConflictMenu || !this.btnCloseIsVisible))
			{
				if (this.confirmPanel.btnDeleteAll.scaleX == 0)
				{
					this.confirmPanel.btnDeleteAll.SetVisible(true);
					this.stage.CallbackOrPerformTweenAsync(Anim.ScaleTo(this.confirmPanel.btnDeleteAll, 1f, 1f, 0.3f, InterpolatingType.NONE, 0f),
						() =>
						{
							DispatchEvent(new UIEvent(UIEvent.SIZECHANGE));
						});
				}
				return;
			}

			StartHandleDeleteAllData();
		}

		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			this.UiStack.Pop();
		}

		protected override void OnRemovedFromStage(object sender, System.EventArgs e)
		{
			base.OnRemovedFromStage(sender, e);

			// Hit zones are disabled first so no tap reaches a screen that is being torn down.
			bg.interactive 						= false;
			panelTop.panelHitzone.interactive 	= false;
			panelMiddle.panelHitzone.interactive = false;
			panelBottom.panelHitzone.interactive	= false;

			fadeObjects.Clear();
			fadeObjects.Add(bg);
			fadeObjects.Add(textTitle);
			fadeObjects.Add(panelTop);
			fadeObjects.Add(panelMiddle);
			fadeObjects.Add(panelBottom);
			fadeObjects.Add(panels);
			fadeObjects.Add(btnDeleteAllSaveData);

			// Clear current opened UI, so it can delete pic sprite
			this.selfMenu.RemoveAllChildren();

			// When a fade is already running, or the owner is MainMenu, the screen is released at
			// once with no fade.
			if (IsFadingOut || this.selfMenu is MainMenu)
			{
				this.DispatchEvent(new UIEvent(UIEvent.READY_TO_DESTROY));
				return;
			}

			// FadingScreens is shared: each screen pushes on entry and pops when its background
			// fade ends.
			IsFadingOut = true;

			// Guards READY_TO_DESTROY so it is dispatched at most once from this completion
			// callback.
			var removeScreen = false;
			FadingScreens.Push(this);

			this.stage.CallbackOrPerformTweenAsync(AnimUtils.HideBg(bg, 0f, 0.6f), () =>
			{
				if (!removeScreen)
				{
					removeScreen = true;
					this.DispatchEvent(new UIEvent(UIEvent.READY_TO_DESTROY));
				}

				FadingScreens.Pop();

				// Only the last fading screen restores the DOTween defaults, clears IsFadingOut
				// and sends FADEOUTCOMPLETE. It also resets the intro flags so the next time the
				// screen is shown, the intro plays again.
				if (FadingScreens.Count == 0)
				{
					DOTween.defaultTimeScaleIndependent = false;
					DOTween.defaultEaseType = Ease.InOutQuad;
					IsFadingOut = false;
					this.DispatchEvent(new UIEvent(UIEvent.FADEOUTCOMPLETE));
					this.btnCloseIsVisible = false;
					this.startAnimationShown = false;
					this.needShowDeleteAllButton = false;

					btnClose.alpha						 = 0;
					bg.Stop();
					btnClose.Stop();
				}
			});
		}
	}

	public class SkillChargeHelper : UIMenu
	{
		public MovieClips.ButtonSkillChargeActivated btnSkillCharge;
		public MovieClips.SkillChargeHelperBubble bubble;
		public UIButton btnSkill;

		public SkillChargeHelper() { }

		private SkillChargeBooster skillChargeBooster;

		override protected void ChildrenInit()
		{
			// Subscribes once in ChildrenInit; Hide removes the handler again.
			skillChargeBooster = BoosterManager.GetBooster<SkillChargeBooster>(BoosterType.SKILL_CHARGE);
			skillChargeBooster.OnDeactivated += OnSkillChargeBoosterDeactivated;
		}

		protected override void AddFocusedListeners()
		{
			this.btnSkillCharge.AddEventListener(TouchEvent.TOUCH_TAP, this.BtnSkillCharge_TouchTap);
			this.btnSkill.AddEventListener(TouchEvent.TOUCH_TAP, this.BtnSkill_TouchTap);
		}

		protected override void RemoveFocusedListeners()
		{
			this.btnSkillCharge.RemoveEventListener(TouchEvent.TOUCH_TAP, this.BtnSkillCharge_TouchTap);
			this.btnSkill.RemoveEventListener(TouchEvent.TOUCH_TAP, this.BtnSkill_TouchTap);
		}

		/// <summary>
		/// The LEVEL_ENDING listener lives only while the view is on the stack, and it pops the
		/// helper view when the level ends.
		/// </summary>
		override public void OnAddedToStack(Ixtarex.Engine.UI.Controls.ViewsStackActionArgs<Ixtarex.Engine.UI.Controls.Menu> actionArgs)
		{
			base.OnAddedToStack(actionArgs);
			EventManager.AddListener(EventManager.LEVEL_ENDING, OnLevelEnding);
		}

		override public void OnRemovedFromStack(Ixtarex.Engine.UI.Controls.ViewsStackActionArgs<Ixtarex.Engine.UI.Controls.Menu> actionArgs)
		{
			base.OnRemovedFromStack(actionArgs);
			EventManager.RemoveListener(EventManager.LEVEL_ENDING, OnLevelEnding);
		}

		/// <summary>
		/// If the booster was not used in the previous level, only the bubble is shown. If it has
		/// been used already, the helper closes immediately.
		/// </summary>
		override public void Show()
		{
			base.Show();

			if (!skillChargeBooster.AlreadyUsedInPreviousLevel)
			{
				btnSkillCharge.Hide();
				btnSkill.Hide();
				bubble.Show();
			}

			if (skillChargeBooster.HasBeenUsedAlready)
			{
				Close();
			}
		}

		override public void Hide()
		{
			base.Hide();
			skillChargeBooster.OnDeactivated -= OnSkillChargeBoosterDeactivated;
		}

		private void BtnSkillCharge_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			// Activates only when this menu is the top of the UI stack. The button stays hidden
			// until the booster's deactivation shows it again.
			if (this.UiStack.CurrentItem == this.selfMenu)
			{
				this.btnSkillCharge.Hide();

				BoosterManager.ActivateBooster(BoosterType.SKILL_CHARGE);
			}
		}

		private void BtnSkill_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			StartTransition();
			LowPerformanceFix.OnHideArcadeHud(true);
			Close();
		}

		private void OnSkillChargeBoosterDeactivated()
		{
			this.btnSkillCharge.Show();
		}

		private void Close()
		{
			// Stops the bubble's tweens before Destroy so none keep running on a destroyed object.
			bubble.StopAllTweens();
			Destroy();
		}

		private void OnLevelEnding(Game.LevelEnd.LevelEndSequence sequence)
		{
			ManagerLocator.Get<ViewsManager>().PopView(ViewType.SKILL_CHARGE_HELPER, false);
		}

		public override InteractiveObject BackKeyHandler
		{
			get
			{
				// While GameHud is the current stack item, the back key goes to the HUD's handler.
				if (this.UiStack.CurrentItem is GameHud)
				{
					return this.UiStack.CurrentItem.BackKeyHandler;
				}
				else
				{
					return base.BackKeyHandler;
				}
			}
		}
	}

}
