using System;
using System.Collections.Generic;
using Game;
using Game.Components;
using Game.DataTables;
using Game.Scripts.Quests;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Templates;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;
using TouchEventArgs = Ixtarex.Engine.UI.Flash.Display.TouchEventArgs;
using Ixtarex.Logs;
using CampaignDataTable = Game.DataTables.CampaignDataTable;
using Player = Game.Player;

namespace UserInterface.Screens
{
	public partial class StoriesQuests : UIMenu
	{
		public static float AnimationDelay = 0.0f;

		public event EventHandler OnEntered;

		#region FlashAssets

		[FlashAsset("Menu_Bg_Top")]
		public MovieClip topBg;

		[FlashAsset("Menu_Bg_Bottom")]
		public MovieClip bgPanel;

		[FlashAsset("scrollArea_mc")]
		public MovieClip scrollArea;

		[FlashAsset("buttonsTab_mc")]
		public MovieClip tabs;

		[FlashAsset("bgButtonsTab_mc/story_mc/AlertIcon")]
		public MovieClip iconNotificationStories;

		[FlashAsset("bgButtonsTab_mc/customize_mc/AlertIcon")]
		public MovieClip iconNotificationCustomize;

		[FlashAsset("render_mc")]
		public MovieClip bottomMask;

		[FlashAsset("text_mc/text_story_mc")]
		public TaskListStoryTitleTop textStoryTitleTop;

		[FlashAsset("text_mc/text_story_lite_mc")]
		public TaskListStoryTitleBottom textStoryTitleBottom;

		[FlashAsset("ShortCutContainer")]
		public TopbarSlotSC topbarSC;

		[FlashAssetIgnore]
		[FlashAsset("Close_btn")]
		public ButtonCloseScreen btnClose;

		#endregion

		private const string kStories = "stories";
		private const string kCustomize = "customize";
		private const float kTabAnimationTime = 300;

		private MovieClip hitzoneStories;
		private MovieClip hitzoneQuests;

		private readonly IReadOnlyList<MainStory> mainStories;
		private readonly IReadOnlyList<MainStory> comingStories;

		private List<Quest> questsList;
		private List<MainStory> storiesList;

		private int numCompletedStories = 0;
		private object[] fadeObjects;

		private readonly Dictionary<CharacterData, TObject> characterCache = new Dictionary<CharacterData, TObject>();
		private bool AllStoryCompleted = false;

		public StoriesQuests(IReadOnlyList<MainStory> mainStories, IReadOnlyList<MainStory> comingStories)
		{
			this.mainStories = mainStories;
			this.comingStories = comingStories;
		}

		#region Animation

		protected override void OnAddedToStage(object sender, EventArgs e)
		{
			base.OnAddedToStage(sender, e);

			Stories_TouchTap(this, null);
			if (CustomizationController.HasNewReward)
			{
				Quests_TouchTap(this, null);
			}

			ChangeListOfStories();
#if !UNITY_WP8
			btnClose.Hide();
#endif
			topbarSC.InitFramworkComponent(false, true);
			topbarSC.ThrophyBar.Initialize(Player.instance);
			topbarSC.ResourcesBar.Initialize(Player.instance);
			InitShowAnimationObjects();
			StartShowAnimation();
		}


		private void StartShowAnimation()
		{
			iconNotificationStories.visible = false;
			iconNotificationCustomize.visible = false;


			if (AchievementSignalController.Instance.HandlePopup())
			{
				var dis = new DisplayObjectContainer[]
				{
					topBg,
					bgPanel,
					tabs,
					btnClose
				};

				for (int i = 0; i < dis.Length; i++)
				{
					dis[i].y += 500;

					TweenLite.To(dis[i], 1f, new
					{
						y = dis[i].y - 500,
#if !UNITY_WP8
						ease = DefineFuncs.CircOut
#else
						ease = DefineFuncs.Bounce.BounceOut
#endif
					});
				}

				scrollArea.visible = false;
			}
			else
			{
				TweenLite.To(scrollArea, 0, new
				{
					delay = 0.2f,
					visible = true,
					ease = DefineFuncs.Linear,
					onCompleteParams = new object[] {scrollArea},
					onComplete = new Action(StartShowAnimationCallback)
				});
			}
		}

		private void InitShowAnimationObjects()
		{
			fadeObjects = new object[]
			{
				tabs,
				textStoryTitleTop,
				textStoryTitleBottom
			};
			foreach (var obj in fadeObjects)
			{
				((DisplayObjectContainer)obj).visible = false;
			}
		}

		private void StartShowAnimationCallback()
		{
			foreach (var displayObjectContainer in fadeObjects)
			{
				TweenLite.To(displayObjectContainer, (float)AnimManager.kAlphaTimeHalf, new
				{
					alpha = 0f,
					onCompleteParams = new[] {displayObjectContainer},
					onComplete = new Action<object>(TweenComplete)
				});
			}
		}

		protected override void OnRemovedFromStage(object sender, EventArgs e)
		{
			base.OnRemovedFromStage(sender, e);

			Joystick.OnReleaseGameRight();
		}

		protected override void OnResize(object sender, EventArgs e)
		{
		}

#if !UNITY_WP8
		private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			if (touchEvent.Touch.IsTap())
			{
				Close();
			}
		}

		private void Close()
		{
			Joystick.OnReleaseGameRight();
			btnClose.TouchTap -= BtnClose_TouchTap;
			StartHideAnimation();
		}
#endif

		private void StartHideAnimation()
		{
			var dis = new DisplayObjectContainer[]
			{
				topBg,
				bgPanel,
				iconNotificationCustomize,
				iconNotificationStories
			};

			for (int i = 0; i < dis.Length; i++)
			{
				TweenLite.To(dis[i], 1f, new
				{
					y = dis[i].y - 500,
#if !UNITY_WP8
					ease = DefineFuncs.CircIn,
#else
			ease = DefineFuncs.Bounce.BounceIn,
#endif
					onCompleteParams = new object[] {dis[i]},
					onComplete = new Action<object>(OnHideCompleted),
					onCompleteScope = this
				});
			}
		}

		public override Ixtarex.Engine.UI.Flash.Display.InteractiveObject BackKeyHandler
		{
			get
			{
#if !UNITY_WP8
				return this.Close;
#else
				return null;
#endif
			}
		}
		#endregion

		/// <summary>
		/// //tap stories
		/// </summary>
		private void Stories_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			if (touchEvent == null || touchEvent.Touch.IsTap())
			{
				tabs.gotoAndStop(kStories);
				hitzoneQuests = (MovieClip)tabs.getChildByName("ques_hitzone");
				hitzoneQuests.RemoveAllEventListeners();
				hitzoneStories = (MovieClip)tabs.getChildByName("character_hitzone");
				hitzoneStories.RemoveAllEventListeners();
				hitzoneStories.TouchTap += Quests_TouchTap;

				tabs.getChildByName<TFLabel>("tfLabel_main_story").UseLocalizationSize = false;
				tabs.getChildByName<TFLabel>("tfLabel_main_quests").UseLocalizationSize = false;
				StringMgr stringManager = Access.Get<StringMgr>();
				tabs.getChildByName<TFLabel>("tfLabel_main_story").Text = stringManager.GetLocalizedTextStr(TID.TID_MENU_MAIN_STORY);
				tabs.getChildByName<TFLabel>("tfLabel_main_story").AutoFormatText(true);

				tabs.getChildByName<TFLabel>("tfLabel_main_quests").Text = stringManager.GetLocalizedTextStr(TID.TID_MENU_MAIN_QUESTS);
				tabs.getChildByName<TFLabel>("tfLabel_main_quests").AutoFormatText(true);

				textStoryTitleBottom.tfLabel_number.Text = $"{numCompletedStories}/{mainStories.Count}";
				storiesList = new List<MainStory>();

				for (int i = 0; i < mainStories.Count; i++)
				{
					storiesList.Add(mainStories[i]);
				}

				for (int i = 0; i < comingStories.Count; i++)
				{
					storiesList.Add(comingStories[i]);
					if (DateTime.Now > comingStories[i].Dates.Start)
					{
						numCompletedStories++;
					}
				}

				numCompletedStories = 0;
				InitStoryItems();

				textStoryTitleTop.tfLabel_number.Text = $"{numCompletedStories}/{mainStories.Count}";
				SetTabs(kStories);
			}
		}

		/// <summary>
		/// //tap on quests
		/// </summary>
		private void Quests_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			if (touchEvent == null || touchEvent.Touch.IsTap())
			{
				tabs.gotoAndStop(kCustomize);
				hitzoneStories = (MovieClip)tabs.getChildByName("character_hitzone");
				hitzoneStories.RemoveAllEventListeners();
				hitzoneQuests = (MovieClip)tabs.getChildByName("ques_hitzone");
				hitzoneQuests.RemoveAllEventListeners();
				hitzoneQuests.TouchTap += Stories_TouchTap;

				tabs.getChildByName<TFLabel>("tfLabel_main_customize").UseLocalizationSize = false;
				tabs.getChildByName<TFLabel>("tfLabel_main_story").UseLocalizationSize = false;
				StringMgr stringManager = Access.Get<StringMgr>();

				tabs.getChildByName<TFLabel>("tfLabel_main_story").Text = stringManager.GetLocalizedTextStr(TID.TID_MENU_MAIN_STORY);
				tabs.getChildByName<TFLabel>("tfLabel_main_story").AutoFormatText(true);

				tabs.getChildByName<TFLabel>("tfLabel_main_customize").Text = stringManager.GetLocalizedTextStr(TID.TID_MENU_CUSTOMIZE_CHARACTER);
				tabs.getChildByName<TFLabel>("tfLabel_main_customize").AutoFormatText(true);
				textStoryTitleBottom.tfLabel_number.Text = $"{numCompletedStories}/{mainStories.Count}";

				//show reward item after claim
				ShowListOfQuests();

				textStoryTitleTop.tfLabel_number.Text = $"{numCompletedStories}/{mainStories.Count}";
				SetTabs(kCustomize);
			}
		}

		private void SetTabs(string tabName)
		{
			int enableIndex = tabName == kStories ? 0 : 1;
			int visibleIndex = 1 - enableIndex;

			DisplayObjectContainer[] dis = {textStoryTitleTop, textStoryTitleBottom};

			//hide title
			tabs.getChildAt(0).getChildAt(visibleIndex).visible = false;
			tabs.getChildAt(0).getChildAt(enableIndex).visible = true;

			for (var i = 0; i < dis.Length; i++)
			{
				dis[i].y = 0;

				TweenLite.To(dis[i], (float)AnimManager.kPosTimeHalf, new
				{
					y = 60,
					ease = DefineFuncs.Linear,
					onCompleteParams = new object[]
					{
						dis[i],
						visibleIndex
					},
					onComplete = new Action<object>(OnTextHided),
					onCompleteScope = this
				});
			}
		}

		private void ChangeListOfStories()
		{
			if (scrollArea.numChildren > 0)
			{
				scrollArea.RemoveChildAt(0);
			}

			textStoryTitleTop.tfLabel_number.Text =
				Access.Get<StringMgr>().GetLocalizedText(TID.TID_CHAPTER_NUMBER,
					new string[] {numCompletedStories.ToString(), mainStories.Count.ToString()});
			textStoryTitleBottom.tfLabel_number.Text =
				Access.Get<StringMgr>().GetLocalizedText(TID.TID_CHAPTER_NUMBER,
					new string[] {numCompletedStories.ToString(), mainStories.Count.ToString()});
			textStoryTitleTop.tfLabel_number.AutoFormatText(true);
			textStoryTitleBottom.tfLabel_number.AutoFormatText(true);
		}

		private void ShowListOfQuests()
		{
			if (scrollArea.numChildren > 0)
			{
				scrollArea.RemoveChildAt(0);
			}

			textStoryTitleTop.tfLabel_number.Text =
				Access.Get<StringMgr>().GetLocalizedText(TID.TID_CUSTOMIZE_NEW_REWARDS,
					new string[] {CustomizationController.NewRewards().ToString()});
			textStoryTitleBottom.tfLabel_number.Text =
				Access.Get<StringMgr>().GetLocalizedText(TID.TID_CUSTOMIZE_NEW_REWARDS,
					new string[] {CustomizationController.NewRewards().ToString()});
			textStoryTitleTop.tfLabel_number.AutoFormatText(true);
			textStoryTitleBottom.tfLabel_number.AutoFormatText(true);

			for (int i = 0; i < questsList.Count; i++)
			{
				var newItem = new TaskListCustomizeItem();
				newItem.x = 50;
				newItem.y = 50 + i * 210;
				scrollArea.addChild(newItem);

				var lockedBag = newItem.render.icon.lockedBagQ;
				var lockedBagEmote = newItem.render.icon.lockedBagQ_cstm_emote;
				var unlockedBag = newItem.render.icon.openBagQ;
				var unlockedBagEmote = newItem.render.icon.openBagQ_cstm_emote;

				var progress = newItem.render.progressBarHead.progress_bar_mc;

				var claimBtn = newItem.render.claimBtn;
				var claimBtnRed = newItem.render.claimBtnRed;
				var itemIndex = i;

				// On claim reward, hide this item and move the others up.
				claimBtn.TouchTap +=  (goSender, goArgs) =>
				{
					var oldQuestIndex = itemIndex;
					var oldItem = newItem;
					var newQuest = questsList.Find(a => !a.IsCompleted);

					var itemPositionX = oldItem.x;
					var oldPositionY = oldItem.y - scrollArea.y;

					//Animate the current item to the left
					TweenLite.To(oldItem, AnimManager.kTaskListCustTime, new
					{
						x = 320,
						ease = DefineFuncs.Linear,
						onComplete = new Action(() => oldItem.visible = false),
					});

					float shiftUpTimer = AnimManager.kTaskListCustTime;
					float shiftSleepTime = (oldPositionY / scrollArea.height) * shiftUpTimer;

					if (newQuest != null)
					{
						DisplayObjectContainer newItemShift = new TaskListCustomizeItem();
						newItemShift.x = itemPositionX;
						newItemShift.y = 50 + questsList.Count * 210;
						scrollArea.addChild(newItemShift);
						//Animate new item from the right side
						TweenLite.Sleep(shiftSleepTime - AnimManager.kTaskListCustTime,
							delegate
							{
								TweenLite.To(newItemShift, AnimManager.kTaskListCustTime, new
								{
									x = 50,
									ease = DefineFuncs.Linear,
									onComplete = new Action(() => { scrollArea.removeChild(newItemShift); }),
								});
							});
						TweenLite.Sleep(shiftSleepTime - AnimManager.kTaskListCustTime / 4,
							delegate
							{
								SetQuestDescription(newItemShift as TaskListCustomizeItem, newQuest,
									characterCache.Get(newQuest.Character).GetTag<CharacterData>());
								SetQuestDisplayCharacter(newQuest,
									characterCache.Get(newQuest.Character).GetTag<CharacterData>());
							});
					}

					// Animate the rest of the items coming up
					for (int j = itemIndex + 1; j < questsList.Count; j++)
					{
						var shiftedItem = scrollArea.getChildAt(j);
						TweenLite.To(shiftedItem, shiftUpTimer, new
						{
							y = shiftedItem.y - AnimManager.kTaskListCustShiftY,
							ease = DefineFuncs.Linear
						});
					}

					TweenLite.Sleep(
						shiftUpTimer,
						delegate { HideItemAfterClaim(oldQuestIndex, oldItem, newQuest); });
				};

				var quest = questsList[i];

				var character = characterCache.Get(quest.CharacterId).GetTag<CharacterData>();
				SetQuestDescription(newItem, quest, character);

				if (quest.Fulfilled == false)
				{
					var progressVal = quest.Progress;
					progress.gotoAndStop((int)Utils.ClampStress(progressVal, 0, progress.totalFrames));
					progress.visible = true;

					unlockedBag.visible = false;
					unlockedBagEmote.visible = false;
					claimBtn.visible = false;
					claimBtnRed.visible = false;
					newItem.render.counterEmote.visible = false;
					if (!quest.DisplayEmote)
					{
						lockedBag.visible = true;
						lockedBagEmote.visible = false;
					}
					else
					{
						lockedBag.visible = false;
						lockedBagEmote.visible = true;
					}
				}
				else if (quest.IsClaimable == false)
				{
					newItem.render.counterEmote.visible = true;

					progress.visible = false;
					lockedBagEmote.visible = false;
					lockedBag.visible = false;
					unlockedBag.visible = true;
					claimBtnRed.visible = false;
					if (!quest.DisplayEmote)
					{
						unlockedBagEmote.visible = false;
						claimBtn.visible = true;
					}
					else
					{
						unlockedBagEmote.visible = true;
						claimBtn.visible = false;
					}
				}
				else
				{
					newItem.render.counterEmote.visible = false;

					progress.visible = false;
					lockedBag.visible = false;
					unlockedBag.visible = true;
					claimBtn.visible = ! quest.DisplayEmote;
					claimBtnRed.visible = quest.DisplayEmote;
					unlockedBagEmote.visible = false;
					lockedBagEmote.visible = false;
				}
			}
		}

		private void SlideInItemList()
		{
			if (scrollArea.numChildren > 0)
			{
				return;
			}

			var step = 0;
			foreach (var story in storiesList)
			{
				var mc = new TaskListStoryItem(story);
#if !UNITY_WP8
				mc.btnNext.TouchTap += NextButton_OnTouchTap;
#else
			mc.btnNext.TouchTap += BtnNext_TouchTap;
#endif
				mc.y = 20;
				mc.x = (Renderer.DisplayWidth / mc.scaleX) + 100;
				mc.alpha = 0;
				scrollArea.AddChildInStage(mc);

				var newY = step * mc.height;

				//y = bullet's size | x = delay checked_done
				TweenLite.To(mc, 0.1f + ((int)story.QuestState * 0.05f), new
				{
					x = (Renderer.DisplayWidth * -1.5) - mc.width,
					y = newY,
					alpha = 1,
					ease = DefineFuncs.Linear
				});

				step++;
			}
		}

		private void PlayItemListSlideSfx()
		{
			if (AudioManager.GetIsMusicPlaying())
				AudioManager.StopMusic();
		}

		private void InitStoryItems()
		{
			var completedStoryIndex = 0;
			TaskListStoryItem completedStoryMc = null;
			MainStory completedStoryItem = null;

			Action<object> onComplete = oc =>
			{
				SlideInItemList();

				if (completedStoryItem != null)
				{
					RemoveCompletedStoryItem(completedStoryIndex);
				}
			};

			foreach (var story in storiesList)
			{
				var mc = new TaskListStoryItem(story);
#if !UNITY_WP8
				mc.btnNext.TouchTap += NextButton_OnTouchTap;
#else
			mc.btnNext.TouchTap += BtnNext_TouchTap;
#endif
				mc.y = 20;
				mc.x = (Renderer.DisplayWidth / mc.scaleX) + 100;
				mc.alpha = 0;
				if (story.IsCompleted == false)
				{
					var items = scrollArea.NumChildren;

					var newY = (items * mc.height) - (15 * items); // y = bullet's size

#if UNITY_WP8
				Action onCompleteParams = () =>
				{
					mc.cacheAsBitmap = false;
					PlayItemListSlideSfx();

					mc.cacheAsBitmap = true;
				};
#else
					Action<object> onCompleteParams = stu =>
					{
						mc.cacheAsBitmap = false;
						PlayItemListSlideSfx();
						mc.cacheAsBitmap = true;
					};
#endif
					SlideInItemList();

					mc.SetQuestState(QuestState.Pending);
					TweenLite.To(mc, 0.1f + ((int) story.QuestState * 0.05f), new
					{
						x = (Renderer.DisplayWidth * -1.5) - mc.width,
						y = newY,
						alpha = 1,
						delay = 0.1f,
						ease = DefineFuncs.Sine.EaseOut,
						onCompleteParamsArray = new[] {mc},
						onComplete = onCompleteParams
					});

					scrollArea.AddChildInStage(mc);
				}
				else
				{
					mc.cacheAsBitmap = false;
					var items2 = scrollArea.NumChildren;

					var newY = (items2 * mc.height) - (15 * items2); // y = bullet's size
					TweenLite.To(mc, 0.1f + ((int) story.QuestState * 0.05f), new
					{
						x = (Renderer.DisplayWidth * -1.5) - mc.width,
						y = newY,
						alpha = 1,
						delay = 0.1f,
						ease = DefineFuncs.Sine.EaseIn,
						onCompleteParams = new[] {mc},
						onComplete = onComplete
					});

					mc.SetQuestState(QuestState.Completed);
					completedStoryMc = mc;
					completedStoryItem = story;
					scrollArea.addChild(mc);
				}

				completedStoryIndex++;
			}
		}

		private void RemoveCompletedStoryItem(int completedStoryIndex)
		{
			var lastStoryMc = scrollArea.getChildAt(completedStoryIndex);
			scrollArea.removeChild(lastStoryMc);
		}

		private void InitQuestItems()
		{
			for (var i = 0; i < questsList.Count; i++)
			{
				var newItem = new TaskListCustomizeItem();
				newItem.x = 50;
				newItem.y = 50 + (i * 210);
				scrollArea.addChild(newItem);

				var lockedBag = newItem.render.icon.lockedBagQ;
				var lockedBagEmote = newItem.render.icon.lockedBagQ_cstm_emote;
				var unlockedBag = newItem.render.icon.openBagQ;
				var unlockedBagEmote = newItem.render.icon.openBagQ_cstm_emote;

				var progress = newItem.render.progressBarHead.progress_bar_mc;

				var claimBtn = newItem.render.claimBtn;
				var claimBtnRed = newItem.render.claimBtnRed;
				var itemIndex = i;

				// On claim reward, hide this item and move the others up.
				claimBtn.TouchTap += (goSender, goArgs) =>
				{
					var oldQuestIndex = itemIndex;
					var oldItem = newItem;
					var newQuest = questsList.Find(a => !a.IsCompleted);

					var itemPositionX = oldItem.x;
					var oldPositionY = oldItem.y - scrollArea.y;

					//Animate the current item to the left
					TweenLite.To(oldItem, AnimManager.kTaskListCustTime, new
					{
						x = 320,
						ease = DefineFuncs.Linear,
						onComplete = new Action(() => oldItem.visible = false),
					});

					float shiftUpTimer = AnimManager.kTaskListCustTime;
					float shiftSleepTime = (oldPositionY / scrollArea.height) * shiftUpTimer;

					if (newQuest != null)
					{
						var newItemShift = new TaskListCustomizeItem();
						newItemShift.x = itemPositionX;
						newItemShift.y = 50 + (questsList.Count * 210);
						scrollArea.addChild(newItemShift);
						//Animate new item from the right side
						TweenLite.Sleep(shiftSleepTime - AnimManager.kTaskListCustTime,
							delegate
							{
								TweenLite.To(newItemShift, AnimManager.kTaskListCustTime,
									new
									{
										x = 50,
										ease = DefineFuncs.Linear,
										onComplete = new Action(() =>
										{
											Log.Info("AnimationEnds");
											scrollArea.removeChild(newItemShift);
										}),
									});
							});
						TweenLite.Sleep(shiftSleepTime - (AnimManager.kTaskListCustTime / 4),
							delegate
							{
								SetQuestDescription(newItemShift as TaskListCustomizeItem, newQuest,
									characterCache.Get(newQuest.Character).GetTag<CharacterData>());
							});
					}

					// Animate the rest of the items coming up
					for (int j = itemIndex + 1; j < questsList.Count; j++)
					{
						var shiftedItem = scrollArea.getChildAt(j);
						TweenLite.To(shiftedItem, shiftUpTimer, new
						{
							y = shiftedItem.y - AnimManager.kTaskListCustShiftY,
							ease = DefineFuncs.Linear
						});
					}

					TweenLite.Sleep(
						shiftUpTimer,
						delegate { HideItemAfterClaim(oldQuestIndex, oldItem, newQuest); });
				};

				var quest = questsList[i];

				var character = characterCache.Get(quest.CharacterId).GetTag<CharacterData>();
				SetQuestDescription(newItem, quest, character);

				if (quest.Fulfilled == false)
				{
					var progressVal = quest.Progress;
					progress.gotoAndStop((int)Utils.ClampStress(progressVal, 0, progress.totalFrames));
					progress.visible = true;

					unlockedBag.visible = false;
					unlockedBagEmote.visible = false;
					claimBtn.visible = false;
					claimBtnRed.visible = false;
					newItem.render.counterEmote.visible = false;
					if (!quest.DisplayEmote)
					{
						lockedBag.visible = true;
						lockedBagEmote.visible = false;
					}
					else
					{
						lockedBag.visible = false;
						lockedBagEmote.visible = true;
					}
				}
				else if (quest.IsClaimable == false)
				{
					newItem.render.counterEmote.visible = true;

					progress.visible = false;
					lockedBagEmote.visible = false;
					lockedBag.visible = false;
					unlockedBag.visible = true;
					claimBtnRed.visible = false;
					if (!quest.DisplayEmote)
					{
						unlockedBagEmote.visible = false;
						claimBtn.visible = true;
					}
					else
					{
						unlockedBagEmote.visible = true;
						claimBtn.visible = false;
					}
				}
				else
				{
					newItem.render.counterEmote.visible = false;

					progress.visible = false;
					lockedBag.visible = false;
					unlockedBag.visible = true;
					claimBtn.visible = ! quest.DisplayEmote;
					claimBtnRed.visible = quest.DisplayEmote;
					unlockedBagEmote.visible = false;
					lockedBagEmote.visible = false;
				}
			}
		}

		private async void LoadCharacter(DisplayObjectContainer render, CharacterData character)
		{
			var clip = render.getChildByName<MovieClip>("RenderPlaceholder");
			clip.x = character.RenderDisplay.X;
			clip.y = character.RenderDisplay.Y;
			clip.scaleX = character.RenderDisplay.Scale;
			clip.scaleY = character.RenderDisplay.Scale;

			if (characterCache.TryGetValue(character, out var cached))
			{
				var characterObject = cached.GetTag<Ixtarex.Engine.GameObject>();
				Plane.PlaneXZ.Get().AddToPlane(characterObject.gameObject, 0, 0);

				characterObject.gameObject.SetActive(true);
				characterObject.gameObject.GetGOComponent<Controller>().AddPerformAction(PerformActionController.ActionType.ActionWalk, true, "Walk", 0, 1, 1, null, true, null);
			}
			else
			{
				const string referer = "StoriesQuests_LoadCharacter";
				var (character3D, _, _) = await character.Load2DSprite2D(referer, character.ShopDisplay.AnimationName, display: false, pause: false);

				if (character3D is null)
				{
					Log.Warning("Character is null.");
					return;
				}

				character3D.transform.localScale = new UnityEngine.Vector3(
					character.ShopDisplay.Scale,
					character.ShopDisplay.Scale,
					1f);
				Plane.PlaneXZ.Get().AddToPlane(character3D, 0, 0);

				//getCharacter TObject
				var characterObject = character3D.GetGOComponent<ObjectLoader>().GetGameObject();
				characterObject.gameObject.GetGOComponent<Controller>().AddPerformAction(PerformActionController.ActionType.ActionWalk, true, "Walk", 0, 1, 1, null, true, null);
				characterObject.gameObject.SetActive(true);

				var wrapper = new TObject();
				wrapper.SetTag(characterObject);
				characterCache.Add(character, wrapper);
			}
		}

		private void SetQuestDescription(TaskListCustomizeItem item, Quest quest, CharacterData characterData)
		{
			var storyLocTID = quest.Tab == CharacterQuest.CharInfo ? TID.TID_MAIN_QUEST_CONTENT_INFO : TID.TID_MAIN_QUEST_CONTENT_STORY;

			item.render.charName.text = characterData.LocName;
			item.render.description.text = Access.Get<StringMgr>().GetLocalizedText(storyLocTID, quest.UIParams);
			item.render.conditiontext1.text = quest.ConditionText1;
			item.render.conditiontext2.text = quest.ConditionText2;

			item.render.rewardAmount.text = quest.Reward.Amount.ToString();

			item.render.rewardIcon = Game.Rewards.CustomizationReward.StatIcon;

			item.render.openBagQ_cstm_emote.getChildByName("emoticon").gotoAndStop(Game.Rewards.ReadableReward.GetEmoticonFrame(quest.Reward.Item));
			item.render.lockedBagQ_cstm_emote.getChildByName("emoticon").gotoAndStop(Game.Rewards.ReadableReward.GetEmoticonFrame(quest.Reward.Item));
		}

		#region RemoveFinishedStories

		private void HideItemAfterClaim(int oldQuestIndex, TaskListCustomizeItem oldItem, Quest newQuest)
		{
			ReloadQuestList();

			if (newQuest != null)
			{

				var actionObject = scrollArea.getChildAt(oldQuestIndex) as TaskListCustomizeItem;
				actionObject.render.icon.lockedBagQ.visible = false;
				actionObject.render.icon.lockedBagQ_cstm_emote.visible = false;
				actionObject.render.icon.openBagQ.visible = true;

				actionObject.render.progressBarHead.visible = false;
				actionObject.render.claimBtn.visible = false;
				SetQuestDescription(actionObject, newQuest, characterCache.Get(newQuest.CharacterId).GetTag<CharacterData>());

				var questItemMoveUp =
					scrollArea.getChildAt(oldQuestIndex) as TaskListCustomizeItem; // the item we want to spawn
				var newItem = new TaskListCustomizeItem();
				newItem.x = scrollArea.getChildAt(oldQuestIndex).x;
				newItem.y = 50 + ((questsList.Count - 1) * 210);
				scrollArea.addChild(newItem);

				TweenLite.To(scrollArea.getChildAt(oldQuestIndex), AnimManager.kTaskListCustTime, new
				{
					x = -320,
				});

				//start rying with own tweens inside scrolls
				var sTweens = TweenLite.SafeTweens;
				if (sTweens.Count > 0)
				{
					for (var i = sTweens.Count - 1; i >= 0; i--)
					{
						if ((((ScrollItem)sTweens[i].Target).table_id == questItemMoveUp.table_id))
						{
							sTweens[i].Kill();
							sTweens.RemoveAt(i);
						}
					}
				}

				TweenLite.To(questItemMoveUp, AnimManager.kTaskListCustTime, new
				{
					y = questItemMoveUp.y - (scrollArea.getChildAt(oldQuestIndex).height - 20),
				});

				for (int k = oldQuestIndex + 1; k < scrollArea.numChildren - 1; k++)
				{
					var questItemChildMoveUp = scrollArea.getChildAt(k);
					var questItemParentMoveUp = scrollArea.getChildAt(k - 1);
					TweenLite.To(questItemChildMoveUp, AnimManager.kTaskListCustTime, new
					{
						y = questItemParentMoveUp.y,
					});
				}

				TweenLite.Sleep(AnimManager.kTaskListCustTime, () =>
				{
					Log.Info("OnQuestItemAnimatesInsideTheScrollEnds callback");
					// Remove tween to avoid callback onComplete onComplete
					var sTweens1 = TweenLite.SafeTweens;
					if (sTweens1.Count > 0)
					{
						for (var i = sTweens1.Count - 1; i >= 0; i--)
						{
							if (((TaskListCustomizeItem) sTweens1[i].Target).table_id == oldItem.table_id)
							{
								sTweens1[i].Kill();
								sTweens1.RemoveAt(i);
								break;
							}
						}
					}
				});
			}
		}
		#endregion
	}
}
