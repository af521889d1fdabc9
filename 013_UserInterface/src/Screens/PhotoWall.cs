using Game;
using Game.DataTables;
using Game.Narrative;
using Game.PhotoWall;
using Game.Tracking.DataClasses;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Buttons;
using UserInterface.Components;
using UserInterface.MovieClips;
using UserInterface.Redirections;
using static UserInterface.Tutorial;
using MovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;
using Point = Ixtarex.Engine.UI.Flash.Geom.Point;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;

namespace UserInterface.Screens
{
    public partial class PhotoWall : UIMenu
    {
        public class PhotoWallRedirection : Redirection
        {
            public Parameters Parameters { get; set; }
            
            public PhotoWallRedirection(Parameters parameters)
            {
                Parameters = parameters;
            }

            public override async Task<RedirectionStatus> Check()
            {
                StoryProxy.Story currentStory = GameInstance.StoryManager.SelectStory(GameInstance.TimingSystem.Now, StoryFilter.FinishedOnly);

                if (currentStory == null)
                {
                    return RedirectionStatus.DONT_DISPLAY;
                }

                Game.DataTables.CharacterData characterData = StoryHelper.GetCharacterDataForStory(currentStory);
                
                var rewardPoolDatas = GameInstance.GameDataManager.RewardPoolDataTable.Entries.Where(rewardPoolData => rewardPoolData.ExclusiveChars.Length == 1 && rewardPoolData.ExclusiveChars[0] == characterData.Id).ToArray();
                System.Diagnostics.Debug.Assert(rewardPoolDatas.Length > 0, "Reward Pool Datatable should contain at least one entry for each character, otherwise we won`t be able to show any rewards for this character");
                
                StoryProxy.Story mainStory = GameInstance.StoryManager.CurrentMainStoryFromCollection();

                if (mainStory is null)
                {
                    return RedirectionStatus.DONT_DISPLAY;
                }

                var campaignData = GameInstance.GameDataManager.CampaignDataTable.Entries.FirstOrDefault(entry => entry.CharacterID == characterData.Id);

                if (campaignData is null)
                {
                    return RedirectionStatus.DONT_DISPLAY;
                }

                Parameters.NarrativeId = mainStory.GetRelatedStoryID();

                DailyLoginDataTable dailyLoginDataTable = GameInstance.GameDataManager.DailyLoginDataTable;

                bool mayRevealPhoto = !Parameters.OpenedFromEventMenu && currentStory.IsTLE && currentStory.Complete == false && currentStory.CampaignLoop == 0 && currentStory.ProgrammedEvent == String.Empty && currentStory.CommissionAvailable == 0 && !GameInstance.DailyLoginManager.LockedByDailyReward;
                Parameters.RevealPhoto = mayRevealPhoto;
                Parameters.GivePhotoRewards = Parameters.OpenedFromEventMenu || !mayRevealPhoto;
                
                Foundation.Task.Task<bool> canOpenWorldMap = campaignData.CanOpenWorldMap();

                bool hasStoryRedirection = GameInstance.CurrentStoryRedirection.IsCurrentStoryRedirectionAvailable();

                while (!canOpenWorldMap.IsCompleted)
                {
                    await new Foundation.Task.WaitNextFrame();
                }

                if (hasStoryRedirection || !canOpenWorldMap.Result)
                {
                    return RedirectionStatus.VALID;
                }

                PhotoWallLocationData photoWallLocationData = currentStory.IsTLE
                    ? GameInstance.GameDataManager.PhotoWallTleData.GetLocationData(characterData.Id)
                    : GameInstance.GameDataManager.PhotoWallData.GetLocationData(characterData.Id);
                
                bool isMainStory = StoryHelper.IsStoryMainOrHasMainMissions(currentStory);
                bool isStoryVideoWatcherLimitReached = isMainStory && GameInstance.CurrentStoryVideoRewardsManager?.IsWatcherLimitReached == true;
                
                foreach (var rewardPoolData in rewardPoolDatas)
                {
                    var rewardFacade = new Game.Rewards.RewardFacade(rewardPoolData, Game.Rewards.RewardSourceData.Create(Game.Rewards.RewardSource.GameProgress));
                    Game.PhotoWall.PhotoWallPicture photoWallPicture = GameInstance.PhotoWallManager.GetPhotoWallPicture(photoWallLocationData, rewardFacade);
                    var storyList = photoWallPicture.StoriesById.Values;
                
                    foreach (var story in storyList)
                    {
                        if (story.State == StoryProxy.Story.StoryState.Finished)
                        {
                            continue;
                        }
                        
                        int currentCastleLevel = GameInstance.Player.CastleLevel;
                        bool isStoryUnlockedByCastleLevel = GameInstance.StoryManager.IsUnlockedByCastle(story, currentCastleLevel);
                        bool isStoryUnlocked = story.IsUnlocked();
                                    
                        if (isStoryUnlocked == false)
                        {
                            if (isMainStory && isStoryUnlockedByCastleLevel)
                            {
                                return RedirectionStatus.VALID;
                            }
                            
                            break;
                        }
                        
                        if (isStoryUnlockedByCastleLevel)
                        {
                            return RedirectionStatus.VALID;
                        }

                        bool hasNeverPlayed = GameInstance.SideProgress.GetSideMission(story.MissionId)?.GetStatus() == Available;
                        if (hasNeverPlayed)
                        {
                            int limitForCharacter = GameInstance.GameDataManager.ConfigDataTable.MaxPhotoConfirmedFreemiumCLimit;
                            int countConfirmed = GameInstance.PhotoWallManager.GetConfirmedPhotoAmountForCharacter(story.CharacterData.CharacterId);
                                
                            if (countConfirmed >= limitForCharacter)
                            {
                                continue;
                            }
        
                            if (isMainStory)
                            {
                                if (isStoryVideoWatcherLimitReached)
                                {
                                    Parameters.NarrativeId = story.GetRelatedStoryID();
                                    Game.Narrative.NarrativeMode narrativeMode = GameInstance.NarrativeManager.GetNarrativeMode(Parameters.NarrativeId);
                                    
                                    if (narrativeMode.IsModeAlreadyWatched == false)
                                    {
                                        if (isStoryUnlocked)
                                        {
                                            return RedirectionStatus.VALID;
                                        }
                                        
                                        break;
                                    }
                                    
                                    continue;
                                }
        
                                return RedirectionStatus.VALID;
                            }
                        }
                    }
                }

                return RedirectionStatus.DONT_DISPLAY;
            }
        }
        
        public class Parameters
        {
            public bool OpenedFromEventMenu { get; set; }
            public string NarrativeId { get; set; }
            public bool RevealPhoto { get; set; }
            public bool GivePhotoRewards { get; set; }
        }

        private enum ScrollPosition
        {
            Top,
            Center,
            Bottom
        }

        public const string TooltipNodeName = "tooltip_node";
        public MovieClip bg;
        public ButtonCloseScreen btnClose;
        public MovieClips.PhotoWallHeader header;
        public MovieClip topMask;
        public MovieClip bottomMask;
        public MovieClip touchArea;
        public UIScrollBar scrollBar;

        private readonly List<string> revealSequenceLeft = new List<string> {"unlocking", "jump"};
        private readonly List<string> revealSequenceMid = new List<string> {"unlocking", "jump 1", "jump 2", "jump 3"};
        private readonly List<string> revealSequenceRight = new List<string> {"unlocking", "jump", "jump 2"}; 

        private Parameters parameters;
        private Sprite scrollArea;
        private Game.PhotoWall.PhotoWallCollection photoWallCollection;
        private CollectionController collectionController;
        private Game.Utils.IndexedValue<int, Game.DataTables.CampaignDataTable.LocationData> currentLocation;
        private GameObject rewardEntry;
        private bool isOpenSequenceShown;
        private bool isInFocusIn;
        private ChestContentTooltipBubble tooltip;
        public string CurrentNarrativeId { get; private set; }

        public override InteractiveObject BackKeyHandler => btnClose;
        public event EventHandler OnEntered;
        public event Action OnClose;

        private int pageCount => (int) (MeshComponentBoundsHelper.GetBounds(photoWallCollection.gameObject).Extent.y / scrollArea.BoundingBoxInfo.BoundingBox.Height);

        public PhotoWall(Parameters parameters = null)
        {
            this.parameters = parameters;
        }
        
        protected override async void OnAddedToStage(object sender, EventArgs e)
        {
            base.OnAddedToStage(sender, e);

            TryDisposeTooltip();

            InitCurrentNarrative();
            
            scrollArea = new Sprite();
            scrollArea.BoundingBoxInfo = new BoundingBoxInfo();
            scrollArea.BoundingBoxInfo.BoundingBox = new Rectangle(0.0f, 0.0f, 550.0f, 880.0f);
            AddChild(scrollArea);

            photoWallCollection = new Game.PhotoWall.PhotoWallCollection();
            photoWallCollection.RewardTap += PhotoWallCollection_RewardTap;
            Game.DataTables.PhotoWallLocationData photoWallLocationData = currentNarrativeTape.IsTLE ? GameInstance.GameDataManager.PhotoWallTleData.GetLocationData(currentCharacterId) : GameInstance.GameDataManager.PhotoWallData.GetLocationData(currentCharacterId);
            photoWallCollection.Initialize(GameInstance.GameDataManager.PoolDataTable, GameInstance.PhotoWallManager, photoWallLocationData);
            scrollArea.AddChild(photoWallCollection);
            
            if (parameters?.OpenedFromEventMenu == false)
            {
                Complete();
            }
            else
            {
                isOpenSequenceShown = true;
            }

            var currentWallPosition = photoWallCollection.gameObject.LocalPosition;
            var isCurrenDateBeforeCurrentStoryDate = GameInstance.GameDataManager.GetStoryDateById(currentWallPosition.y) > GameInstance.TimingSystem.Now;
            int currentIndex = isCurrenDateBeforeCurrentStoryDate ? (int)currentWallPosition.z : 0;
            
            var gameObjectCollection = new List<GameObject>(photoWallCollection.PhotoWallEntries.Keys);
            gameObjectCollection.Sort((x, y) => y.LocalPosition.z.CompareTo(x.LocalPosition.z));
            gameObjectCollection.Reverse();
            
            photoWallCollection.OnPhotoTap += PhotoWallCollection_PhotoTap;
            
            currentLocation = GameInstance.GameDataManager.CampaignDataTable.LocationEntries
                .Select((value, idx) => new
                {
                    Idx = idx,
                    Value = value
                }).Where(valuePair => valuePair.Value.LocationId == GameInstance.CampaignManager.CurrentLocationId)
                .Select(anonymousType =>
                    new Game.Utils.IndexedValue<int, Game.DataTables.CampaignDataTable.LocationData>(anonymousType.Idx,
                        anonymousType.Value)).First();
            
            int photoItemIndex = gameObjectCollection.FindIndex(go => go.Name == parameters?.NarrativeId);

            if (photoItemIndex == -1)
            {
                GameInstance.Sounds.Play("Button");
            }

            SetupHeader();

            if (GameInstance.AndroidTutorialManager.NativeTutorialService != null)
            {
                if (currentNarrativeTape.IsTLE)
                {
                    bool showTLETutorial = GameInstance.MainTutorial.IsActive(MainTutorialStep.GoToTLEPhotowall);

                    if (showTLETutorial)
                    {
                        OnFakeTouchEvent(new TouchEventArgs
                        {
                            BufferIndex = 0,
                            LogicalX = (int) tabStory.LocalPosition.x,
                            LogicalY = (int) tabStory.LocalPosition.y,
                            Nature = TouchEventNature.TAP_BEGAN,
                            TapCount = 0
                        });
                        OnFakeTouchEvent(new TouchEventArgs
                        {
                            BufferIndex = 0,
                            LogicalX = (int) tabStory.LocalPosition.x,
                            LogicalY = (int) tabStory.LocalPosition.y,
                            Nature = TouchEventNature.TAP_ENDED,
                            TapCount = 0
                        });
                        
                        Game.PhotoWall.PhotoWallPicture tleEntryPicture = GameInstance.PhotoWallManager.CurrentTLEEntryPicture;

                        if (tleEntryPicture != null && tleEntryPicture.StoriesById.Count > 0)
                        {
                            PhotoWallStoryMapping photoTapSpotted = tleEntryPicture.StoriesById.Values.LastOrDefault(story => photoWallCollection.PhotoWallEntries.Keys.Any(go =>
                                {
                                    Game.PhotoWall.PhotoWallPicture currentPhotoWallPicture = photoWallCollection.PhotoWallEntries[go].photoWallPicture;

                                    try
                                    {
                                        return currentPhotoWallPicture.StoriesById[story.StoryId].State == StoryProxy.Story.StoryState.Available
                                               && photoWallCollection.PhotoWallEntries[go].viewNumber.GlobalToLocal(GameInstance.Main.Stage.GlobalToNormalized(photoWallCollection.PhotoWallEntries[go].viewNumber.gameObject.GlobalPosition)).Contains(photoWallCollection.PhotoWallEntries[go].viewNumber.GlobalToLocal(Sprite.GlobalPosition));
                                    }
                                    catch
                                    {
                                        return false;
                                    }
                                })
                            );

                            if (photoTapSpotted != null)
                            {
                                OnFakeTouchEvent(new TouchEventArgs
                                {
                                    BufferIndex = 0,
                                    LogicalX = (int) photoTapSpotted.StoryId,
                                    LogicalY = 0,
                                    Nature = TouchEventNature.TAP_BEGAN,
                                    TapCount = 0
                                });
                                OnFakeTouchEvent(new TouchEventArgs
                                {
                                    BufferIndex = 0,
                                    LogicalX = (int) photoTapSpotted.StoryId,
                                    LogicalY = 0,
                                    Nature = TouchEventNature.TAP_ENDED,
                                    TapCount = 0
                                });
                            }
                            
                            GameInstance.AndroidTutorialManager.StopInteractionListening();
                        }
                    }
                }
                else
                {
                    bool showBackTutorial = GameInstance.AndroidTutorialManager.CurrentAndroidTutorialStep == AndroidTutorialStep.Android_Photo_Back && !PlayerPrefs.HasKey("Tutorial_Android_Open_Photo");
                    AndroidTutorialStep nextAndroidTutorialStepToLaunch = GameInstance.AndroidTutorialManager.TutorialNeedsToContinue ? GameInstance.AndroidTutorialManager.NextTutorialStep : AndroidTutorialStep.Android_Purchase_Next;

                    if ((PlayerPrefs.HasKey("Tutorial_Android_Open_Photo") && PlayerPrefs.GetString("Tutorial_Android_Open_Photo") == "ENDED" && nextAndroidTutorialStepToLaunch == AndroidTutorialStep.Android_Purchase_Next && tutorialHand.Visible == false) || showBackTutorial)
                    {
                        while (GameInstance.AndroidTutorialManager.NativeTutorialService.IsNextTutorialLoaded == false)
                        {
                            await new Foundation.Task.WaitNextFrame();
                        }
                        
                        if (gameObjectCollection.Count > 0)
                        {
                            GameObject firstPhoto = gameObjectCollection[0];
                            var entry = photoWallCollection.PhotoWallEntries[firstPhoto];

                            if (showBackTutorial)
                            {
                                DisplayTutorialHand(entry.transform.gameObject, 0, 110);
                            }
                            else
                            {
                                GameInstance.AndroidTutorialManager.ShowNativeTutorial();
                            }
                        }
                    }
                }
            }

            touchArea.TouchTap += TouchAreaTapped;
            btnClose.TouchTap += BtnClose_TouchTap;

            if (currentNarrativeTape.IsTLE && GameInstance.MainTutorial.IsActive(MainTutorialStep.GoToTLEPhotowall))
            {
                btnClose.passThroughLogicalPixel = new PassThroughLogicalPixel
                {
                    x = Mathf.RoundToInt(btnClose.Width + btnClose.X),
                    y = Mathf.RoundToInt(btnClose.Y),
                    assets = btnBackMC.assets,
                    movieClipName = "PhotoWall/btnBackInvisible",
                    renderCamera = Global.UICamera
                };
            }

            btnLeft.TouchTap += BtnLeft_TouchTap;
            btnRight.TouchTap += BtnRight_TouchTap;
        }

        private void PhotoWallCollection_RewardTap(GameObject photowallObject, Game.PhotoWall.PhotoWallEntry photoEntry)
        {
            collectionController.PhotoWallEntryClicked(photowallObject);
        }

        private void TryDisposeTooltip()
        {
            foreach (ChestContentTooltipBubble child in RemoveAllChildrenOfType<ChestContentTooltipBubble>())
            {
                child.Dispose();
            }
        }

        private void InitCurrentNarrative()
        {
            int currentCharacterIndex = GameInstance.GameDataManager.CampaignDataTable.CharacterPoiIndexById(GameInstance.CampaignManager.nextCharacter.Id);
            int maxPoiIndex = GameInstance.Player.GetMostAdvancedPoiIndex();

            if (GameInstance.CampaignManager.CurrentLocationId == GameInstance.GameDataManager.POIDataById[currentCharacterIndex].LocationId)
            {
                maxPoiIndex = Mathf.Min(maxPoiIndex, currentCharacterIndex);
            }

            int nextPoiIndex = GameInstance.PhotoWallManager.GetNextPoiIndex(maxPoiIndex);
            
            Game.DataTables.CampaignDataTable.LocationData locationData = GameInstance.GameDataManager.GetLocationByPoiIndex(nextPoiIndex);
            Game.DataTables.CampaignDataTable.PoiData narrativePoiData = GameInstance.GameDataManager.GetPOIByPoiIndex(nextPoiIndex);
            Game.Narrative.NarrativeMode narrativeMode = GameInstance.NarrativeManager.GetNarrativeMode(narrativePoiData.Narrative);
            
            if (narrativeMode.IsModeAlreadyWatched == false && narrativeMode.CharacterData.CharacterId != GameInstance.CampaignManager.CurrentCharacter.Id)
            {
                GameInstance.PlayerProfile.CurrentStory = narrativeMode.ID;
            }

            Game.Narrative.NarrativeManager narrativeManager = GameInstance.NarrativeManager;
            bool hasNarrative = narrativeManager.HasNarrative(GameInstance.PlayerProfile.CurrentStory);
            Game.DataTables.CampaignDataTable.LocationData currentLocation = GameInstance.CampaignManager.CurrentLocation;

            if (currentLocation.Id == GameInstance.CampaignManager.CurrentLocationId)
            {
                int mostAdvancedPoiIndex = GameInstance.Player.GetMostAdvancedPoiIndex();

                if (currentLocation.Id == GameInstance.GameDataManager.GetLocationByPoiIndex(GameInstance.GameDataManager.POIDataById[mostAdvancedPoiIndex].POIId).LocationId)
                {
                    int currentCharacterPoiIndex = GameInstance.GameDataManager.CampaignDataTable.CharacterPoiIndexById(GameInstance.CampaignManager.nextCharacter.Id);

                    if (mostAdvancedPoiIndex > currentCharacterPoiIndex)
                    {
                        nextPoiIndex = GameInstance.Player.GetMostAdvancedPoiIndex() + 1;
                        Game.DataTables.CampaignDataTable.PoiData enigmaPoiData = GameInstance.GameDataManager.GetPOIByPoiIndex(nextPoiIndex);
                        Game.Narrative.NarrativeMode enigmaNarrativeMode = narrativeManager.GetNarrativeMode(enigmaPoiData.Narrative);

                        if (enigmaNarrativeMode != null && enigmaNarrativeMode.CharacterData.CharacterId != GameInstance.CampaignManager.CurrentCharacter.Id)
                        {
                            hasNarrative = narrativeManager.HasNarrative(enigmaNarrativeMode.ID);
                            nextPoiIndex = currentCharacterPoiIndex;
                        }
                    }
                }
            }

            if (!hasNarrative)
            {
                CurrentNarrativeId = GameInstance.PlayerProfile.CurrentStory;
            }

            NarrativeMode narrativeMode2 = GameInstance.NarrativeManager.GetNarrativeMode(GameInstance.GameDataManager.GetPOIByPoiIndex(nextPoiIndex).NarrativeId);
            if (narrativeMode2 != null && narrativeMode2.IsModeAlreadyWatched)
            {
                string narrativeId = GameInstance.GameDataManager.GetPOIByPoiIndex(nextPoiIndex - 1).NarrativeId;

                Game.DataTables.CampaignDataTable.LocationData currentLocation2 = GameInstance.CampaignManager.CurrentLocation;

                bool hasPoiData = GameInstance.GameDataManager.CampaignDataTable.POIData.Any(poi => locationData.POIEntries.Any(loc => loc.POIId == poi.Id && poi.NarrativeId == narrativeId));

                if (locationData.Id == currentLocation2.Id && narrativeId == narrativeMode2.ID && (nextPoiIndex == 0 || hasPoiData))
                {
                    CurrentNarrativeId = narrativeId;
                }
                else 
                {
                    CurrentNarrativeId = GameInstance.GameDataManager.GetPOIByPoiIndex(nextPoiIndex).NarrativeId;
                }
            }
            else
            {
                CurrentNarrativeId = GameInstance.GameDataManager.GetPOIByPoiIndex(nextPoiIndex - 1).NarrativeId;
            }
            
            bool isS1C1MainStory = CurrentNarrativeId == CloseScreenAfterMusicPlayings.PHOTOWALL_FIRST_CHARACTER
                                   && nextPoiIndex == 0
                                   && narrativeMode2?.ID == CloseScreenAfterMusicPlayings.PHOTOWALL_SECOND_CHARACTER;

            if (isS1C1MainStory)
            {
                CurrentNarrativeId = CloseScreenAfterMusicPlayings.PHOTOWALL_SECOND_CHARACTER;
            }
        }

        public override void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs)
        {
            base.OnFocusIn(actionArgs);

            if (isOpenSequenceShown)
            {
                isOpenSequenceShown = false;
                OnPostFocusIn();
            }
        }
        
        private async void OnPostFocusIn()
        {
            bool isS1C1MainStory = CurrentNarrativeId == CloseScreenAfterMusicPlayings.PHOTOWALL_FIRST_CHARACTER
                                   && GameInstance.CampaignManager.NarrativeMode != null
                                   && GameInstance.CampaignManager.NarrativeMode.ID == CloseScreenAfterMusicPlayings.PHOTOWALL_SECOND_CHARACTER;
            
            foreach (var entry in photoWallCollection.PhotoWallEntries)
            {
                if (CurrentNarrativeId == entry.Value.photoWallPicture.StoryId || isS1C1MainStory)
                {
                    CurrentNarrativeId = entry.Value.photoWallPicture.StoryId;
                    var segmentReward = entry.Value.rewardCollection.NextToCollectReward;
                    var animator = entry.Key.Find("clip_container/01_S beach_puzzle 1/anim_effect_spr_2").GetComponents<Animator>()
                        .First(o => o.Value.controller.name == "Game_Assets/Anims/main/level_intro/puzzle_anim/UI_converti");

                    if (isS1C1MainStory)
                    {
                        animator = entry.Key.Find("clip_container/01_S beach_puzzle 1/anim_effect_spr_2_01_special_ortho").GetComponents<Animator>()
                            .First(o => o.Value.controller.name == "Game_Assets/Anims/main/level_intro/puzzle_anim/UI_converti");
                    }
                    
                    if (segmentReward != null)
                    {
                        Animation animation = animator.GetAnimation("UI_converti_puzzle");

                        while (animator.state.WrapMode != AnimationState.WrapModeType.LoopAll)
                        {
                            if (parameters?.NarrativeId != CurrentNarrativeId)
                            {
                                break;
                            }
                            
                            for (int i = 0; i < 4; i++)
                            {
                                animator.Stop();


                                OnScrollTo(photoWallCollection.gameObject.LocalPosition.z * 100, ScrollPosition.Center);
                                while (collectionController.currentState != CollectionController.ControllerState.Idle)
                                {
                                    await new Foundation.Task.WaitNextFrame();
                                }

                                touchArea.TouchTap += HandleTouch;

                                GameObject gameObject = photoWallCollection.gameObject;

                                SceneNodeComponent[] sceneNodeComponents = gameObject.Children.SelectMany(c => c.Components.OfType<SceneNodeComponent>()).ToArray();

                                AxisBox3? bounds = sceneNodeComponents.bounds();
                                
                                if (bounds?.Area > 0)
                                {
                                    scrollBar.OnDrag(bounds.Value.Top, 100);
                                    scrollBar.OnDrop(bounds.Value.Top / 100, 100);
                                }

                                var closest = gameObject.Descendants.OfType<GameObject>().Where(child =>
                                    child.Children.SelectMany(c => c.Components.OfType<MeshComponent>()).Any(m =>
                                        m.Materials.FirstOrDefault()?.Name == "Game_Assets/Maps/entries/s1_beacjc1_bottom")).ToArray().Select(candidate =>
                                {
                                    AxisBox3? candidateBounds = candidate.Components.OfType<MeshComponent>().bounds();
                                    
                                    return new 
                                    {
                                        Bounds = candidateBounds,
                                        GameObject = candidate
                                    };
                                }).OrderByDescending(arg => arg.Bounds.Value.Area).First().GameObject;
                                
                                Sprite sprite = new Sprite();
                                var center = closest.Components.OfType<SceneNodeComponent>().Bounds().Center;
                                
                                sprite.LocalBoundingBoxInfo = new BoundingBoxInfo()
                                {
                                    BoundingBox = new Rectangle(center.x - 200, center.y - 200, 400, 400)
                                };
                                
                                sprite.TouchBegan += (s, e) =>
                                {
                                    gameObject.Parent.Parent.RemoveChild(sprite);

                                    var photoWallEntry = photoWallCollection.PhotoWallEntries.FirstOrDefault(p => p.Value.photoWallPicture.StoryId == CurrentNarrativeId);
                                    
                                    if (photoWallEntry.Key != null)
                                    {
                                        photoWallEntry.Value.rewardCollection.NextToCollectReward = segmentReward;
                                    }
                                    
                                    HandleTouch(s);
                                };
                                gameObject.Parent.Parent.AddChild(sprite);

                                Point normalizedTouchPos = Stage.GlobalToNormalized(sprite.GlobalPosition);

                                if (animator.state.normalizedTime >= 100)
                                {
                                    GameInstance.Sounds.Play("UI_Spoiler_Reveal", 1.0f, -1f);
                                }
                                else
                                {
                                    GameInstance.Sounds.Stop(GameInstance.Sounds.Play("UI_Spoiler_Reveal", 1.0f, -1f));
                                }

                                while (animator.state.normalizedTime < (i + 1) * 100)
                                {
                                    await new Foundation.Task.WaitNextFrame();

                                    float nextFrame = GameInstance.TimingSystem.DeltaFloat;
                                    animator.SetGlobalSpeed(0.0f);

                                    float s = 0.8f;
                                    float nextAnimationFrame = (nextFrame * s) / (animation.frameRate / (animation.endSample - animation.startSample));
                                    animator.state.normalizedTime = Math.Min(i > 2 ? 100.0f : 99.9f, animator.state.normalizedTime + nextAnimationFrame);
                                    animator.Apply();
                                }
                                
                                gameObject.Parent.Parent.RemoveChild(sprite);
                                
                                if (segmentReward.Segment.ToString() == "1")
                                {
                                    EventHandler<MouseEventArgs> mouseOver = null;
                                    mouseOver = (sender, mouseEvent) =>
                                    {
                                        animator.SetBool("enter", mouseEvent.IsInClip);
                                        touchArea.OnMouseOver -= mouseOver;
                                    };

                                    touchArea.OnMouseOver += mouseOver;
                                }
                                
                                touchArea.TouchTap -= HandleTouch;
                                
                                animation = animator.GetAnimation("UI_converti_puzzle");

                                if (animator.state.normalizedTime >= 300)
                                {
                                    animator.RelativeSetFramesBlocking(20, 0, 0, false);

                                    StoryProxy.Story story = GameInstance.StoryManager.GetStory(parameters.NarrativeId);
                                    var rewardFacade = new Game.Rewards.RewardFacade(segmentReward.Reward.Pool.PoolData, Game.Rewards.RewardSourceData.Create(Game.Rewards.RewardSource.GameProgress));
                                    var photoWallPicture = GameInstance.PhotoWallManager.GetPhotoWallPicture(currentLocation.Value, rewardFacade);

                                    if (story.State != StoryProxy.Story.StoryState.Finished)
                                    {
                                        story.SetMustPlayAsTapedPhoto();
                                    }

                                    string id = photoWallPicture.StoryId;

                                    if (id.StartsWith("moment_unfinished_"))
                                    {
                                        id = id.Replace("moment_unfinished_", "ev_");
                                    }
                                    else if (id.StartsWith("moment_finished_"))
                                    {
                                        id = id.Replace("moment_finished_", "ev_");
                                    }

                                    if (parameters.RevealPhoto)
                                    {
                                        StoryProxy.Story story2 = ((StoryManager) GameInstance.StoryManager).GetStoryFromEarlierDate(ref id, out int offset);
                                        GameInstance.PlayerProfile.CurrentStory = story2.GetRelatedStoryID();

                                        GameInstance.CampaignManager.LoadCampaignGame();
                                        GameInstance.CampaignManager.MainStory = GameInstance.StoryManager.CurrentMainStoryFromCollection();
                                        GameInstance.CampaignManager.CurrentPoiIndex = StoryHelper.GetPoiIndexFromStory(story2, offset);

                                        Global.EntryPoint.TransitionToScene(3);
                                    }
                                    else
                                    {
                                        scrollBar.OnDrag(600, 600);
                                            
                                        OnMoveToNextSegmentReward(segmentReward);
                                    }
                                }

                                animator.blockUpdate = false;
                                if (i == 2)
                                {
                                    animator.state.normalizedTime = 100;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void SetBackgroundFade(float alpha)
        {
            float fadeInOffset = 0;
            ColorMatrix colorMatrix = new ColorMatrix();
 
            colorMatrix.Alpha = Mathf.Clamp01(1 - (alpha - fadeInOffset) / 20);
            bg.ColorMatrixFilterInfo = new ColorMatrixFilterInfo() { colorMatrix = colorMatrix};
        }
         
        private void UpdateButtonVisibility(int index)
        {
            btnLeft.Visible = index > 0;
            btnRight.Visible = index < pageCount - 1;
        }

        private void CreateCollectionController(int startIdx, ScrollPosition scrollPosition)
        {
            collectionController = photoWallCollection.GetComponents<CollectionController>().First();

            EventHandler<CollectionControllerStateChangeEventArgs> handler = null;
            handler = async (sender, e) =>
            {
                foreach (ICollectionControllerState state in e.States)
                {
                    switch (state)
                    {
                        case ICollectionControllerState s when !(s is SwapController.SwapControllerState):
                            bool reset = parameters?.OpenedFromEventMenu == true && (s.State == CollectionController.ControllerState.Initializing);

                            if (reset)
                            {
                                scrollBar.OnDrag(0, 0);
                                scrollBar.OnDrop(0, 0);

                                Vector3 localPosition = photoWallCollection.gameObject.LocalPosition;
                                localPosition.z = 0;
                                photoWallCollection.gameObject.LocalPosition = localPosition;
                                
                                GameObject minContainer = Find("rewards_container");
                                GameObject maxContainer = Find("story_current");
                                
                                HideRevealParticle();
                                
                                parameters.GivePhotoRewards = true;
                                parameters.RevealPhoto = false;
                                
                                minContainer.Enabled = true;
                                maxContainer.Enabled = false;

                                if (minContainer.Descendants is IEnumerable<GameObject> && minContainer.Descendants.Length > 0)
                                {
                                    DisableRewardLine(minContainer.Find("foreground/reward_line_rotate_container"));
                                }

                                CurrentNarrativeId = string.Empty;
                            }

                            break;
                        case SwapController.SwapControllerState s:
                            switch (s.State)
                            {
                                case SwapController.ControllerState.Idle:
                                    currentLocation = GameInstance.GameDataManager.CampaignDataTable.LocationEntries.Select((value, idx) => new
                                    {
                                        Idx = idx,
                                        Value = value
                                    }).Where(valuePair => valuePair.Value.LocationId == GameInstance.CampaignManager.CurrentLocationId)
                                        .Select(anonymousType =>
                                            new Game.Utils.IndexedValue<int,
                                                Game.DataTables.CampaignDataTable.LocationData>(anonymousType.Idx, anonymousType.Value)).First();

                                    if (currentLocation.Value.Id != GameInstance.GameDataManager.PhotoWallNodeLevelById[0].LocationId)
                                    {
                                        UpdateButtonVisibility(pageCount - 2);
                                    }
                                    else
                                    {
                                        UpdateButtonVisibility(pageCount-1);
                                    }

                                    if (parameters.NarrativeId != null)
                                    {
                                        var pwProgressDataTable = GameInstance.GameDataManager.PhotoWallProgressDataTable;
                                        var pwProgressData =
                                            pwProgressDataTable.GetDataForStoryId(parameters.NarrativeId);

                                        if (pwProgressData.LocationId == currentLocation.Value.Id)
                                        {
                                            scrollBar.OnDrag(600, 600);
                                            scrollBar.OnDrop(1, 600);
                                            scrollBar.OnDrag(0, 0);
                                            scrollBar.OnDrop(0, 0);

                                        }

                                        if (parameters.GivePhotoRewards)
                                        {
                                            await new Foundation.Task.WaitForSecond(1.0);
                                            var currentPhotoWallPicture = GetCurrentPhotoWallPicture();

                                            if (currentPhotoWallPicture != null)
                                            {
                                                var segmentReward = currentPhotoWallPicture?.Rewards.FirstOrDefault(
                                                    v => v.Pool.Id == pwProgressData.PoolId &&
                                                         v.Segment == pwProgressData.Segment);
                                                var rewardObject = photoWallCollection.PhotoWallEntries.ToDictionary(pair => pair.Key, pair => pair.Value)[
                                                    photoWallCollection.PhotoWallEntries.ToDictionary(pair => pair.Key, pair => pair.Value).Keys.ToList().Where(o =>
                                                        o.Name == parameters.NarrativeId).First()];
                                                var photoAnimator = rewardObject.Components.OfType<Animator>().Where(anim =>
                                                    anim.Value.controller != null &&
                                                    anim.Value.controller.name ==
                                                    "Game_Assets/Anims/main/level_intro/puzzle_anim/UI_converti").FirstOrDefault();

                                                if (rewardObject.Components.OfType<Animator>().Where(anim =>
                                                    anim.Value.controller != null &&
                                                    anim.Value.controller.name ==
                                                    "Game_Assets/Anims/main/level_intro/puzzle_anim/UI_converti_puzzle 1").FirstOrDefault() != null)
                                                {
                                                    photoAnimator = rewardObject.Components.OfType<Animator>().Where(anim =>
                                                    anim.Value.controller != null &&
                                                    anim.Value.controller.name ==
                                                    "Game_Assets/Anims/main/level_intro/puzzle_anim/UI_converti_puzzle 1").FirstOrDefault();
                                                }

                                                GameInstance.PhotoWallManager.PhotoRewardEarned(currentPhotoWallPicture.StoryData.MissionId);

                                                if (segmentReward != null && segmentReward.IsCollected == false &&
                                                    parameters?.GivePhotoRewards == true)
                                                {
                                                    segmentReward.Collect();

                                                    var rewards = segmentReward
                                                        .Reward.Pool.PoolData.ExtractRewardPool();

                                                    RewardScreen rewardScreen = new RewardScreen(
                                                        currentPhotoWallPicture is Game.PhotoWall.PhotoWallCharacterEntryPicture characterPicture
                                                            ? Tools.GetLocalizedText(characterPicture.CharacterStory
                                                                .characterName)
                                                            : Tools.GetLocalizedText(GameInstance.GameDataManager
                                                                .CharacterDataById[segmentReward.Reward.Pool.PoolData.ExclusiveChars[0]].CharacterName),
                                                        GameInstance.DailyLoginManager.CurrentRewardImageData,
                                                        GameInstance.GameDataManager.RewardPoolDataTable.Entries.Where(
                                                            v => v.Pool == segmentReward.Reward.Pool.PoolData.Pool &&
                                                                 v.Segment == segmentReward.Reward.Pool.PoolData.Segment &&
                                                                 v.ExclusiveChars.Length == 1 && v.ExclusiveChars[0] == segmentReward.Reward.Pool.PoolData.ExclusiveChars[0]).ToArray(),
                                                        async () =>
                                                        {
                                                            foreach (var reward in rewards)
                                                            {
                                                                await reward.ForceAwardReward();
                                                            }
                                                            
                                                            if (segmentReward is Game.DataTables.PhotoWallProgressData progressData)
                                                            {
                                                                await GameInstance.PlayerProfile.ProcessAndWaitForEvent(progressData.GetEventId());
                                                            }
                                                        },
                                                        () =>
                                                        {
                                                            EventHandler touchBegan = null;
                                                            CancellationTokenSource cts = new CancellationTokenSource();

                                                            touchBegan = (o, eventArgs) =>
                                                            {
                                                                widgetContainer.TouchBegan -= touchBegan;
                                                                widgetContainer.TouchEnded += TouchEnded;
                                                                fadeInOut.OnFadeInEnded -= FadeInOutOnOnFadeInEnded;

                                                                if (fadeInOut.FadeInhasEnded)
                                                                {
                                                                    cts.Cancel();
                                                                    OnMoveToNextSegmentReward(segmentReward);
                                                                }
                                                                else
                                                                {
                                                                    cts = new CancellationTokenSource();
                                                                    fadeInOut.OnSkipFadeInOut();
                                                                }
                                                            };

                                                            void TouchEnded(object sender, EventArgs evt)
                                                            {
                                                                widgetContainer.TouchBegan += touchBegan;
                                                                widgetContainer.TouchEnded -= TouchEnded;
                                                                fadeInOut.OnFadeInEnded += FadeInOutOnOnFadeInEnded;
                                                            }

                                                            void FadeInOutOnOnFadeInEnded(object _, EventArgs __)
                                                            {
                                                                fadeInOut.OnFadeInEnded -= FadeInOutOnOnFadeInEnded;

                                                                Task.Delay(400, cts.Token).ContinueWith(tsk =>
                                                                {
                                                                    if (tsk.IsCanceled)
                                                                    {
                                                                        return;
                                                                    }
                                                                    
                                                                    widgetContainer.TouchBegan -= touchBegan;
                                                                    OnMoveToNextSegmentReward(segmentReward);
                                                                }, TaskScheduler.FromCurrentSynchronizationContext());
                                                            }

                                                            widgetContainer.TouchBegan += touchBegan;
                                                            fadeInOut.OnFadeInEnded += FadeInOutOnOnFadeInEnded;
                                                        });
                                                    GameInstance.Main.PushScreen(rewardScreen);
                                                    GameInstance.PlayerProfile.ProcessEvent(pwProgressData.GetEventId());
                                                    ShowRevealParticle();
                                                }
                                            }
                                        }
                                    }

                                    bool hasStartedPageVisible = GameInstance.PhotoWallManager.HasStarted(currentLocation.Value.Id);
                                    btnRight.Visible = hasStartedPageVisible;
                                    break;
                                
                                default:
                                    bool photowallToOutroEnabled = !parameters.OpenedFromEventMenu && GameInstance.CampaignManager.CurrentLocation.Outro != null 
                                                                   && GameInstance.CampaignManager.CurrentLocation.Outro.StoryID != "NONE" 
                                                                   && GameInstance.CampaignManager.CurrentStory.ModesCompletion >= (GameInstance.CampaignManager.CurrentPoiIndex + 1) 
                                                                   && !parameters.NarrativeId.Contains("unfinished");
                                
                                    if (photowallToOutroEnabled && GameInstance.CampaignManager.CurrentPoiIndex == -1)
                                    {
                                        photowallToOutroEnabled = int.Parse(GameInstance.CampaignManager.CurrentStory.StoryID) == GameInstance.StoryManager.GetStory(parameters.NarrativeId)?.StoryData.Id;
                                    }

                                    GameInstance.GameDataManager.CampaignDataTable.CharacterCompletedLocations[GameInstance.CampaignManager.CurrentCharacter.Id] = true;
                                    
                                    if (GameInstance.CampaignManager.CurrentCharacter.Id == GameInstance.CampaignManager.nextCharacter.Id)
                                    {
                                        Game.Narrative.NarrativeMode narrativeMode = GameInstance.NarrativeManager.GetNarrativeMode(parameters.NarrativeId);

                                        if (narrativeMode != null && narrativeMode.IsModeAlreadyWatched)
                                        {
                                            photowallToOutroEnabled = false;
                                        }
                                    }

                                    if (photowallToOutroEnabled)
                                    {
                                        Game.DataTables.CampaignDataTable.PoiData poiData = GameInstance.GameDataManager.GetPOIByPoiIndex(GameInstance.GameDataManager.GetPoiIndexFromOutro(GameInstance.CampaignManager.CurrentLocation.Outro));

                                        if (poiData != null && (poiData.POIId == GameInstance.CampaignManager.CurrentStory.POIId || GameInstance.CampaignManager.CurrentLocation.POIEntries.Last().POIId == GameInstance.CampaignManager.CurrentStory.POIId))
                                        {
                                            Game.Narrative.NarrativeMode narrativeMode = GameInstance.NarrativeManager.GetNarrativeMode(poiData.NarrativeId);

                                            if (narrativeMode != null && !narrativeMode.IsModeAlreadyWatched)
                                            {
                                                Game.TimingSystem.Time timeStamp = GameInstance.GameDataManager.StoryEntriesById[GameInstance.CampaignManager.CurrentLocation.POIEntries.Last().Date].Date;
                                                Game.TimingSystem.Time currentItemCreationTimeStamp = GameInstance.StoryManager.GetStory(GameInstance.CampaignManager.CurrentLocation.POIEntries.Last().StoryID).GetFinishedTimeStamp();

                                                if ((currentItemCreationTimeStamp >= timeStamp) == false)
                                                {
                                                    GameInstance.CampaignManager.GoToOutro();

                                                    Screen screen = GameInstance.UINavigationStack.View;

                                                    if (screen is PhotoWall photoWall)
                                                    {
                                                        photoWall.IsEnabled = false;
                                                    }

                                                    System.Threading.Tasks.Task<Screen> outroScreenTask = (GameInstance.GameDataManager.GetPOIByPoiIndex(GameInstance.CampaignManager.CurrentPoiIndex)?.NarrativeId).StartNarrative(switchInfo => SceneManager.LoadSceneAsync(switchInfo.gameScene));
                                                    Screen outroScreen = await outroScreenTask;
                                                    GameInstance.Main.ReplaceScreen(outroScreen);
                                                }
                                            }
                                        }
                                    }
                                break;
                            }

                            break;
                    }
                }
            };

            collectionController.OnStateChangeEvent += handler;
            collectionController.StartController(startIdx, scrollPosition);

            collectionController.OnStateChangeEvent += (sender, e) =>
            {
                foreach (var state in e.States)
                {
                    StageChanged(state);
                }
            };
            
            collectionController.Disabled = true;
        }

        private void StageChanged(ICollectionControllerState state)
        {
            switch (state)
            {
                case ICollectionControllerState s:
                    switch (s.State)
                    {
                        case CollectionController.ControllerState.ScrollingToReward:
                            switch (currentLocation.Idx)
                            {
                                case 0:
                                    PlayCharacterAnim("teaser-one");
                                    break;
                                case 1:
                                    PlayCharacterAnim("teaser-two");
                                    break;
                                case 2:
                                    PlayCharacterAnim("teaser-three");
                                    break;
                                case 3:
                                    PlayCharacterAnim("tle");
                                    break;
                            }
                            break;
                        case CollectionController.ControllerState.MovingToReward:
                            switch (currentLocation.Idx)
                            {
                                case 0:
                                    PlayAnimationClip("zaharoff");
                                    break;
                                case 1:
                                    PlayAnimationClip("mary");
                                    break;
                                case 2:
                                    PlayAnimationClip("allie");
                                    break;
                                case 3:
                                    break;
                            }
                            
                            break;
                    }
                    break;
            }
        }

        private void DisableRewardLine(GameObject rewardLine)
        {
            if (rewardLine is null)
            {
                return;
            }
            
            foreach (GameObject descendant in rewardLine.Descendants)
            {
                switch (descendant)
                {
                    case MeshGameObject meshGameObject:
                        meshGameObject.Layer = 0;
                        break;
                }
            }
        }

        private void SetupHeader()
        {
            header.ConfigureHeader(currentLocation);

            GameObject rewardLineLandscape = header.Find("foreground/reward_line_rotate_container");
            GameObject rewardLineBanner = header.Find("banner/preview_01/reward_line_rotate_container");
            DisableRewardLine(rewardLineLandscape);
            DisableRewardLine(rewardLineBanner);
        }
        
        private void HideRevealParticle()
        {
            GameInstance.Sounds.Stop("UI_Spoiler_Reveal");

            foreach (MovieClip topChild in Parent.GetChildInChildrecursive("PhotoWallFloatingParticles").Children)
            {
                if (topChild.ClassName == "DisplayObjectContainer")
                {
                    foreach (MovieClip child in topChild.Children)
                    {
                        if (GroupSortType != GroupSortType.TOP_GROUP)
                        {
                            if (child.ClassName == "MovieClip")
                            {
                                child.IsPlaying = false;
                                topChild.RemoveChild(child);
                            }
                        }
                    }
                }
            }
        }

        private void ShowRevealParticle()
        {
            GameInstance.Sounds.Stop("UI_Throw2Screen");
            GameInstance.Sounds.Play("UI_PrizePopup_Swing");
            
            foreach (MovieClip topChild in Parent.GetChildInChildrecursive(GroupSortType != GroupSortType.TOP_GROUP ? "PhotoWallFloatingParticles" : "PhotoWallFloatingParticles Container").Children)
            {
                if (topChild.ClassName == "DisplayObjectContainer")
                {
                    foreach (MovieClip child in topChild.Children)
                    {
                        if (child.ClassName == "MovieClip")
                        {
                            child.IsPlaying = true;
                        }
                    }
                }
            }
        }

        private void PlayCharacterAnim(string narrativeId)
        {
            Sprite characterSprite = null;
            Sprite emotionSprite = null;
            Game.Narrative.NarrativeMode narrativeMode = null;

            if (parameters.NarrativeId != null)
            {
                narrativeMode = GameInstance.GameDataManager.CampaignDataTable.GetNarrativeModeById(parameters.NarrativeId);
            }

            if (narrativeMode == null || narrativeMode.IsModeAlreadyWatched)
            {
                if (CurrentNarrativeId == "() => { ÀﬁŸﬂÑØ“„‚‘S()◊; }")
                {
                    characterSprite = scrollArea.GetChildInChildrecursive("character_sp", false) as Sprite;
                    emotionSprite = scrollArea.GetChildInChildrecursive("emotion_sp", false) as Sprite;
                }
                else
                {
                    characterSprite = scrollArea.GetChildInChildrecursive("character_silhouette_sp", false) as Sprite;
                    emotionSprite = scrollArea.GetChildInChildrecursive("emotion_silhouette_sp", false) as Sprite;
                }
            }

            if (characterSprite != null)
            {
                characterSprite.IsEnabled = false;
                emotionSprite.IsEnabled = false;

                characterSprite.GlobalMouseEnabled = false;
                emotionSprite.GlobalMouseEnabled = false;
            }

            foreach (KeyValuePair<string, PhotoWallStoryMapping> entry in GameInstance.PhotoWallManager.CurrentCharacterEntryPicture.StoriesById)
            {
                if (entry.Value.Id == narrativeId)
                {
                    foreach (var photoWallEntry in photoWallCollection.PhotoWallEntries)
                    {
                        if (photoWallEntry.Value.photoWallPicture.StoryId == narrativeId)
                        {
                            foreach (var animationActivator in photoWallEntry.Key.GetAnimationComponentsRecursively())
                            {
                                animationActivator.IsActive = true;
                            }

                            return;
                        }
                    }


                    break;
                }
            }
        }

        private void PlayAnimationClip(string clipName)
        {
            GameObject gameObject = photoWallCollection.gameObject;
            AnimationComponent[] clips = gameObject.Components.OfType<AnimationComponent>().Where(c => !c.IsFromSkeleton()).Where(c => c.StartState == AnimationStates.Play).ToArray();

            if (clips.Length == 0)
            {
                gameObject = gameObject.Children[0];
                clips = gameObject.Components.OfType<AnimationComponent>().Where(c => !c.IsFromSkeleton()).Where(c => c.StartState == AnimationStates.Play).ToArray();
            }

            foreach (AnimationComponent clip in clips)
            {
                if (clip.Animation != null)
                {
                    IEnumerable<IAnimationClip> animations = clip.Animation.AnimationClips.Where(c => !c.Def.isOneShot);
                    IEnumerable<IAnimationClip> oneShotAnimations = clip.Animation.AnimationClips.Where(c => c.Def.isOneShot);

                    foreach (IAnimationClip oneShotAnimation in oneShotAnimations)
                    {
                        clip.Animation.Disable(oneShotAnimation);
                    }

                    foreach (IAnimationClip animation in animations)
                    {
                        if (animation.Name.ToString().Contains(clipName))
                        {
                            clip.Animation.Enable(animation);
                            animation.WrapMode = WrapMode.ClampForever;
                        }
                        else
                        {
                            clip.Animation.Disable(animation);
                        }
                    }

                    AnimationComponent photoEntry = clip.State switch
                    {
                        AnimationStates.Stopped => clip,
                        _ => gameObject.Components.OfType<AnimationComponent>().Where(c => !c.IsFromSkeleton()).FirstOrDefault(c => c.StartState == AnimationStates.Stopped),
                    };

                    if (photoEntry != null && photoEntry.Animation != null)
                    {
                        foreach (IAnimationClip animation in animations)
                        {
                            if (animation.Name.ToString().Contains("idl"))
                            {
                                photoEntry.Animation.Enable(animation);
                            }
                            else
                            {
                                photoEntry.Animation.Disable(animation);
                            }
                        }
                    }
                    else
                    {
                        GameObject wallObject = photoWallCollection.gameObject;
                        AnimationComponent[] wallClips = wallObject.Components.OfType<AnimationComponent>().Where(c => !c.IsFromSkeleton()).Where(c => c.StartState == AnimationStates.Play).ToArray();

                        if (wallClips.Length == 0)
                        {
                            wallObject = wallObject.Children[0];
                            wallClips = wallObject.Components.OfType<AnimationComponent>().Where(c => !c.IsFromSkeleton()).Where(c => c.StartState == AnimationStates.Play).ToArray();
                        }

                        foreach (AnimationComponent wallClip in wallClips)
                        {
                            foreach (IAnimationClip animation in animations)
                            {
                                if (animation.Name.ToString().Contains("idl"))
                                {
                                    wallClip.Animation.Enable(animation);
                                }
                                else
                                {
                                    wallClip.Animation.Disable(animation);
                                }
                            }
                        }
                    }
                }

                break;
            }
        }

        private void PhotoWallCollection_PhotoTap(GameObject tappedPhoto, Game.Story story, bool tappedButton)
        {
            if (currentNarrativeTape.IsTLE)
            {
                HandleUnfinishedTLETap(tappedPhoto, story as TLEStory, tappedButton);
                return;
            }

            if (story.IsComplete())
            {
                GameInstance.PlayerProfile.CurrentStory = story.GetRelatedStoryID();
                GameInstance.CampaignManager.LoadCampaignGame();

                HandleLockedStory(story);

                PhotoWallEntry entry = StoryHelper.GetPhotoWallEntryFromStory(story, GameInstance.CampaignManager.CurrentCharacter,
                    StoryHelper.GetBestPoiIndexForStory(story) + 1);

                if ((story is EventStory eventStory && eventStory.Type == EventType.LINEAR) || (entry != null && (entry.Type == PhotoWallEntry.PhotoWallEntryType.linear_unlocked || entry.Type == PhotoWallEntry.PhotoWallEntryType.linear_completed)))
                {
                    parameters.RevealPhoto = true;
                    parameters.GivePhotoRewards = false;
                }
                else
                {
                    if (entry != null && (
                        entry.Type == PhotoWallEntry.PhotoWallEntryType.tle_story_sidequest_teaser || 
                        entry.Type == PhotoWallEntry.PhotoWallEntryType.tle_story_first_teaser || 
                        entry.Type == PhotoWallEntry.PhotoWallEntryType.tle_story_enigma_teaser || 
                        entry.Type == PhotoWallEntry.PhotoWallEntryType.tle_story_downtime_unlocked || 
                        entry.Type == PhotoWallEntry.PhotoWallEntryType.tle_story_downtime_completed))
                    {
                        parameters.RevealPhoto = true;
                        parameters.GivePhotoRewards = false;
                        
                        if (story is MainStory mainStory)
                        {
                            parameters.RevealPhoto = GameInstance.GameDataManager.GetPoiIndexFromStoryID(mainStory.GetTLEStory().GetCinematicID()) >= GameInstance.Player.GetMostAdvancedPoiIndex();
                        }
                    }
                }
            }
            else
            {
                HandleLockedStory(story);
                HandlePhotoConfirmation(tappedPhoto, story);
                return;
            }

            if (!story.IsTLE)
            {
                PhotoWallEntry entry = StoryHelper.GetPhotoWallEntryFromStory(story, GameInstance.CampaignManager.CurrentCharacter,
                    StoryHelper.GetBestPoiIndexForStory(story) + 1);
                bool hasTLEBackRedirection = !StoryHelper.IsStoryMainOrHasMainMissions(story) && entry != null && entry.Type == PhotoWallEntry.PhotoWallEntryType.normal;

                bool tleRedirectionIsActive = hasTLEBackRedirection
                                              || GameInstance.MainTutorial.IsActive(MainTutorialStep.GoToPhotowallIntro)
                                              || GameInstance.MainTutorial.IsActive(MainTutorialStep.PhotowallSidequestPostDreamIntro);

                if (tleRedirectionIsActive)
                {
                    collectionController.enabled = false;

                    TLERedirection(story);

                    collectionController.enabled = true;
                }
                else
                {
                    HandleMainStoryRedirection(story);
                }
            }

            btnClose.passThroughLogicalPixel = new PassThroughLogicalPixel
            {
                x = Mathf.RoundToInt(700),
                y = Mathf.RoundToInt(22 + btnClose.Height),
                assets = btnClose.assets,
                movieClipName = "PhotoWall/btnExitInvisible",
                renderCamera = Global.UICamera
            };
        }

        private async void HandleLockedStory(Game.Story story)
        {
            if (story.IsRepeatable() || story.IsSideMission() || story.IsEvent())
            {
                return;
            }

            var manager = GameInstance.SideProgress;
            await manager.WaitForInit();

            manager.LockCurrentCampaign();
            await GameInstance.FileManager.SaveGameAsync();
        }

        private async void HandlePhotoConfirmation(GameObject tappedPhoto, Game.Story story)
        {
            PhotoConfirmation photoConfirmation = new PhotoConfirmation(story.IsRepeatable(), story.IsSideMission() || story.IsEvent());

            PhotoConfirmation ContinueConfirmation()
            {
                string narrativeModeBackup = GameInstance.PlayerProfile.CurrentStory;

                if (story.IsSideMission() || story.IsRepeatable() || story.IsTLE || story.IsEvent() || story.GetPoiData().POIType == Game.DataTables.CampaignDataTable.POIType.AreaRevisit)
                {
                    parameters.NarrativeId = story.GetRelatedStoryID();
                    GameInstance.PlayerProfile.CurrentStory = parameters.NarrativeId;
                }
                else
                {
                    parameters.NarrativeId = null;
                }

                GameInstance.CampaignManager.LoadCampaignGame();

                if (story is MainStory)
                {
                    GameInstance.CampaignManager.MainStory = GameInstance.StoryManager.CurrentMainStoryFromCollection();
                }

                if (story.IsRepeatable() || story.IsSideMission() || story.IsEvent())
                {
                    Game.DataTables.CampaignDataTable.PoiData outroPoi = GameInstance.GameDataManager.CampaignDataTable.POIData.FirstOrDefault(data => data.POIId != story.StoryData.Id && !string.IsNullOrEmpty(data.Outro.StoryID) && data.Outro.StoryID != "NONE" && data.Outro.StoryID.Contains(story.StoryData.Id.ToString()));
                    Game.DataTables.CampaignDataTable.LocationData locationData = GameInstance.GameDataManager.CampaignDataTable.LocationEntries.FirstOrDefault(locationEntry => outroPoi != null && locationEntry.POIEntries.Any(poi => poi.POI == outroPoi.POI));
                    Game.DataTables.CampaignDataTable.PoiData narrativePoiData = GameInstance.GameDataManager.GetPOIByPoiIndex(GameInstance.GameDataManager.GetPoiIndexFromOutro(outroPoi?.Outro));
                    Game.Narrative.NarrativeMode narrativeMode = GameInstance.NarrativeManager.GetNarrativeMode(outroPoi == null ? parameters.NarrativeId : narrativePoiData.Narrative);

                    if (narrativeMode != null)
                    {
                        if (outroPoi == null)
                        {
                            GameInstance.PlayerProfile.SetModeCompletion(narrativeMode, true);
                        }

                        if (!narrativeMode.IsModeAlreadyWatched && (locationData == null || currentLocation.Value.Id == locationData.Id))
                        {
                            return null;
                        }

                        if (locationData != null)
                        {
                            Game.TimingSystem.Time timeStamp =
                                GameInstance.GameDataManager.StoryEntriesById[
                                    locationData.POIEntries.Last().Date].Date;
                            Game.TimingSystem.Time currentItemCreationTimeStamp =
                                GameInstance.StoryManager.GetStory(locationData.POIEntries.Last()
                                        .StoryID)
                                    .GetFinishedTimeStamp();
                        }

                        if (story.IsSideMission() || story.IsRepeatable() || story.IsEvent())
                        {
                            GameInstance.GameDataManager.CampaignDataTable.CharacterCompletedLocations[narrativePoiData.CharacterEntry.CharacterId] = true;

                            if (outroPoi != null)
                            {
                                GameInstance.PlayerProfile.CurrentStory = narrativeModeBackup;
                            }
                        }
                    }
                }

                Game.DataTables.CampaignDataTable.PoiData campaignPoiData = GameInstance.GameDataManager.CampaignDataTable.POIData.FirstOrDefault(data => data.NarrativeId == story.GetRelatedStoryID());
                if (campaignPoiData != null)
                {
                    Game.DataTables.CampaignDataTable.LocationData locationData = GameInstance.GameDataManager.CampaignDataTable.LocationEntries.FirstOrDefault(entry => entry.POIEntries.Any(poi => poi.POIId == campaignPoiData.Id));

                    if (locationData != null)
                    {
                        bool isCurrentLocation = locationData.Id == GameInstance.CampaignManager.CurrentLocationId;

                        if (!isCurrentLocation)
                        {
                            GameInstance.StoryManager.UnlockLocation(locationData);
                            GameInstance.CampaignManager.CurrentLocation.Unlocked = true;
                        }

                        foreach (Game.DataTables.CampaignDataTable.CharacterEntryData characterEntryData in GameInstance.GameDataManager.CampaignDataTable.CharacterEntries)
                        {
                            if (characterEntryData.AreaId == locationData.Id)
                            {
                                characterEntryData.Discovered = true;
                            }
                        }
                    }
                }

                MainScreen gameScreen = (MainScreen) GameInstance.UINavigationStack.View;
                gameScreen.photoWall.Parameters = parameters;
                gameScreen.photoWall.IsEnabled = false;

                Action<ViewsStackActionArgs<Screen>> closeCompleted = null;

                closeCompleted = args =>
                {
                    gameScreen.OnCloseScreenCompleted -= closeCompleted;

                    Global.EntryPoint.TransitionToScene(3);
                };

                gameScreen.OnCloseScreenCompleted += closeCompleted;

                return null;
            }

            bool isClone = tappedPhoto.Parent.Name.Contains("photowall_entry_clone");

            if (!story.IsEvent() && !story.IsSideMission() && !story.IsRepeatable() && !isClone)
            {
                photoConfirmation.OnTouchedOutside += (photoSender, photoArgs) =>
                {
                    photoConfirmation.IsEnabled = false;
                    photoConfirmation.IsShowing = false;
                    photoConfirmation.visibleChanged += (s, e) => { RemoveChild(photoConfirmation); };
                };

                playPopupSound?.Invoke();
                photoConfirmation.Show(this, ContinueConfirmation);
            }
            else
            {
                playPopupSound?.Invoke();
                await photoConfirmation.WaitForInitialization();

                ContinueConfirmation();
            }
        }

        private void HandleMainStoryRedirection(Game.Story story)
        {
            Game.DataTables.CampaignDataTable.PoiData outroPoi = GameInstance.GameDataManager.CampaignDataTable.POIData.FirstOrDefault(data => data.POIId != story.StoryData.Id.ToString() && !string.IsNullOrEmpty(data.Outro.StoryID) && data.Outro.StoryID != "NONE" && data.Outro.StoryID.Contains(story.StoryData.Id.ToString()));
            Game.DataTables.CampaignDataTable.LocationData locationData = GameInstance.GameDataManager.CampaignDataTable.LocationEntries.FirstOrDefault(locationEntry => outroPoi != null && locationEntry.POIEntries.Any(poi => poi.POI == outroPoi.POI));

            if (locationData != null && (currentLocation == null || currentLocation.Value.Id != locationData.Id))
            {
                Foundation.Task.Task.Run(() =>
                {
                    GameInstance.CampaignManager.MainStory = GameInstance.StoryManager.CurrentMainStoryFromCollection();
                    GameInstance.StoryManager.UnlockLocation(locationData);

                    PhotoConfirmation photoConfirmation = new PhotoConfirmation(story.IsRepeatable(), story.IsSideMission() || story.IsEvent())
                    {
                        PhotoConfirmationActivity = PhotoConfirmation.PhotoConfirmationType.LOCATION
                    };
                    photoConfirmation.OnTouchedOutside += (sender2, e2) =>
                    {
                        playPopupSound2?.Invoke();

                        photoConfirmation.IsEnabled = false;
                        photoConfirmation.IsShowing = false;
                        photoConfirmation.visibleChanged += (sender3, evt2) => { RemoveChild(photoConfirmation); };
                    };
                    playPopupSound2?.Invoke();
                    photoConfirmation.Show(this, () =>
                    {
                        Global.EntryPoint.TransitionToScene(3);
                        return null;
                    }, true, locationData.LocationId);
                });
            }
        }

        private async void HandleUnfinishedTLETap(GameObject tappedPhoto, TLEStory story, bool tappedButton)
        {
            PhotoWallPicture currentPhotoWallPicture = GetCurrentPhotoWallPicture(tappedPhoto.Name);

            if (currentPhotoWallPicture is null)
            {
                return;
            }

            PhotoWallPicture photoWallPicture = GameInstance.PhotoWallManager.CurrentTLEEntryPicture;

            if (photoWallPicture != null && photoWallPicture.ClassName != "PhotoWallCharacterEntryPicture")
            {
                PlayerProfile playerProfile = GameInstance.PlayerProfile;
                StoryManager storyManager = GameInstance.StoryManager;

                playerProfile.CurrentStory = story.GetCinematicID();

                const string tlePromoPoiIdIdle = "2001093";
                const string tlePromoPoiIdTalk = "2001099";

                string tlePromoPoiId = (story.IsEnigma() || story.IsSidequest()) ? tlePromoPoiIdIdle : tlePromoPoiIdTalk;
                Game.DataTables.CampaignDataTable.PoiData tlePromoPoi = GameInstance.GameDataManager.CampaignDataTable.POIData.FirstOrDefault(poi => poi.Id == tlePromoPoiId);

                PhotoConfirmation photoConfirmation = (tlePromoPoi == null || GameInstance.PhotoWallManager.IsPoiWatched(tlePromoPoi) || story.Type == DialogueType.SIDEQUEST || (story.Type == DialogueType.ENIGMA && !tappedButton)) ? new PhotoConfirmation(story.IsRepeatable(), story.IsSideMission(), -1) : null;

                if (photoConfirmation == null || tlePromoPoi == null)
                {
                    if (story.IsEnigma() || story.IsSidequest())
                    {
                        Game.Narrative.NarrativeMode narrativeMode = GameInstance.NarrativeManager.GetNarrativeMode(story.GetCinematicID());

                        playPopupSound2?.Invoke();

                        bool repeatable = story.IsRepeatable();
                        bool sideModeOrEvent = story.IsSideMission() || story.IsEvent();

                        photoConfirmation = new PhotoConfirmation(repeatable, sideModeOrEvent, narrativeMode.VideoID == "TLE_DT_EN_s1c3p2_video_idler");

                        if (story.IsSidequest())
                        {
                            string videoId = narrativeMode.VideoID ?? String.Empty;
                            bool isCh2Intro = videoId.Contains("TLE_SQ_allie") && videoId.Contains("_intro");
                            bool isCh3Intro = videoId.Contains("TLE_SQ_dorothy") && videoId.Contains("_intro");

                            if (isCh2Intro)
                            {
                                GameInstance.SideProgress.StartSideMission(Game.DataTables.Ids.SideMission.SideQuestCh2, true);
                            }
                            else if (isCh3Intro)
                            {
                                GameInstance.SideProgress.StartSideMission(Game.DataTables.Ids.SideMission.SideQuestCh3, true);
                            }
                        }
                    }

                    if (GameInstance.MainTutorial.IsActive(MainTutorialStep.GoToTLEPhotowall))
                    {
                        GameInstance.MainTutorial.TriggerStep(MainTutorialStep.GotoTLEStoryPlayButton);

                        btnClose.passThroughLogicalPixel = new PassThroughLogicalPixel
                        {
                            x = Mathf.RoundToInt(572),
                            y = Mathf.RoundToInt(130),
                            assets = btnClose.assets,
                            movieClipName = "PhotoWall/btnExitInvisible2",
                            renderCamera = Global.UICamera
                        };

                        GameInstance.AndroidTutorialManager.HideTutorial();

                        GameInstance.Tracking.ProgressStep(TrackingProgressStepData.TutorialStep3);
                    }
                    
                    Game.PhotoWall.PhotoWallPicture photoWallPictureDefaultFound = null;

                    if (tappedPhoto.Name == CurrentNarrativeId)
                    {
                        photoWallPictureDefaultFound = currentPhotoWallPicture;
                    }
                    else
                    {
                        var photoRefPos = photoWallCollection.PhotoWallEntries[tappedPhoto].photoWallPicture.RefLocPos;

                        foreach (Game.DataTables.CampaignDataTable.POIEntryData entry in currentLocation.Value.POIEntries)
                        {
                            if (entry.LocalOffset == photoRefPos)
                            {
                                photoWallPictureDefaultFound = GameInstance.PhotoWallManager.GetPhotoWallPictureForPoiData(entry.POIId);
                                break;
                            }
                        }
                    }

                    if (photoWallPictureDefaultFound != null)
                    {
                        try
                        {
                            Game.Narrative.NarrativeMode narrativeMode = GameInstance.NarrativeManager.GetNarrativeMode(story.GetCinematicID());
                            Game.PhotoWall.PhotoWallPicture photoWallPictureFound = story.IsEnigma() || story.IsSidequest() ? GameInstance.PhotoWallManager.GetCurrentEnigmaPhotoWallPicture(narrativeMode.VideoID == "TLE_DT_EN_s1c3p2_video_idler") : GameInstance.PhotoWallManager.CurrentTLEEntryPicture;
                            Game.PhotoWall.PhotoWallPicture photoWallPictureToUse = photoWallPictureFound.IsChildOf(photoWallPictureDefaultFound) ? photoWallPictureDefaultFound : photoWallPictureFound;

                            TLEStory tleStory = story.IsEnigma() || story.IsSidequest() ? GameInstance.StoryManager.GetTLEStory(story.GetCinematicID()) : GameInstance.StoryManager.GetTLEStory(photoWallPictureToUse.StoryId);
                            {
                                Game.DataTables.CampaignDataTable.LocationData locationData = GameInstance.GameDataManager.GetLocationByPoiIndex(GameInstance.GameDataManager.GetPoiIndexFromStoryID(photoWallPictureToUse.StoryId));
                                if (locationData != null && locationData.Id != GameInstance.CampaignManager.CurrentLocationId)
                                {
                                    GameInstance.CampaignManager.LocationId = locationData.Id;

                                    GameInstance.StoryManager.UnlockLocation(locationData);
                                }
                            }

                            tleStory = GameInstance.StoryManager.GetTLEStory(GameInstance.CampaignManager.CharacterMainStories[photoWallPictureToUse.CharacterEntry.CharacterId].GetRelatedStoryID());
                            GameInstance.CampaignManager.CurrentCharacter = photoWallPictureToUse.CharacterEntry;
                            GameInstance.CampaignManager.MainStory = tleStory;
                            GameInstance.CampaignManager.CurrentPoiIndex = GameInstance.GameDataManager.GetPoiIndexFromStoryID(story.GetCinematicID());
                         
                            Game.PhotoWall.PhotoWallStoryMapping task = null;
                            bool hasNarrativeFound = false;

                            if (story.IsEnigma() || story.IsSidequest())
                            {
                                GameInstance.PlayerProfile.CurrentStory = story.GetCinematicID();
                            }
                            else
                            {
                                MainStory baseTle = GameInstance.StoryManager.SelectStory(photoWallPictureToUse.StoryId, filter: StoryFilter.FinishedOnly) as MainStory;
                                foreach (MainStory child in baseTle.GetChildren(true, StoryFilter.StoriesOnly))
                                {
                                    bool hasNarrative = GameInstance.NarrativeManager.HasNarrative(child.GetTLEStory().GetCinematicID());
                                    bool isWatched = GameInstance.NarrativeManager.GetNarrativeMode(child.GetTLEStory().GetCinematicID())?.IsModeAlreadyWatched == true;
                                    bool shouldCheckDowntimes = GameInstance.CurrentStoryVideoRewardsManager.IsWatcherLimitReached && child.TLEStoryData.Type == DialogueType.DOWNTIME;
                                    
                                    if (hasNarrative && !isWatched && !shouldCheckDowntimes)
                                    {
                                        task = GameInstance.GameDataManager.CampaignDataTable.POIData.Select(poi => new Game.Utils.IndexedValue<int, Game.DataTables.CampaignDataTable.PoiData>(Array.IndexOf(GameInstance.GameDataManager.CampaignDataTable.POIData, poi), poi)).Where(indexedPoi => hasNarrativeFound || indexedPoi.Value.NarrativeId == child.GetRelatedStoryID()).Select(indexedPoi => GameInstance.PhotoWallManager.GetNarrativePhotowallStoryMapping(indexedPoi.Value.NarrativeId)).FirstOrDefault(photoMapping => photoMapping != null);

                                        if (task != null)
                                        {
                                            GameInstance.MainTutorial.TriggerStep(MainTutorialStep.GotoTLEStoryPlayButton);

                                            btnClose.passThroughLogicalPixel = new PassThroughLogicalPixel
                                            {
                                                x = 572,
                                                y = 147,
                                                assets = btnClose.assets,
                                                movieClipName = "PhotoWall/btnExitInvisible2",
                                                renderCamera = Global.UICamera
                                            };

                                            hasNarrativeFound = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!hasNarrativeFound)
                            {
                                string id = photoWallPictureToUse.StoryId;
                                if (id.StartsWith("moment_unfinished_"))
                                {
                                    id = id.Replace("moment_unfinished_", "ev_");
                                }
                                else if (id.StartsWith("moment_finished_"))
                                {
                                    id = id.Replace("moment_finished_", "ev_");
                                }

                                if (tappedButton)
                                {
                                    Game.TLE.StoryTLESelector tleSelector = GameInstance.TLEManager.GetSelectorFromStoryId(photoWallPictureFound.StoryId);
                                    
                                    try
                                    {
                                        story = tleSelector.selectedTLEStory;
                                    }
                                    catch (NullReferenceException)
                                    {
                                        Console.WriteLine("No story selected!");
                                        return;
                                    }
                                }
                                else
                                {
                                    id = photoWallPictureToUse.StoryId;

                                    story = (TLEStory) GameInstance.StoryManager.GetStoryFromEarlierDate(ref id, out int offset);
                                }
                            }

                            if (tlePromoPoi != null)
                            {
                                GameInstance.PhotoWallManager.WatchPoi(GameInstance.TimingSystem.Now, tlePromoPoi.POI);
                            }

                            if (photoWallPictureFound is Game.PhotoWall.PhotoWallEnigmaEntryPicture enigmaEntryPicture && enigmaEntryPicture.FromDowntime)
                            {
                                List<INarrativeWatcher> watchers = GameInstance.NarrativeManager.GetWatchers(story.GetCinematicID());
                                foreach (INarrativeWatcher watcher in watchers)
                                {
                                    watcher.SetDowntimeWatched(true);
                                }
                            }

                            story.SetMustPlayAsTapedPhoto();
                        }
                        catch (NullReferenceException ex)
                        {
                            Ixtarex.Logs.Log.Debug(ex.Message);
                        }
                    }
                }
                else
                {
                    Game.Narrative.NarrativeMode narrativeMode = GameInstance.NarrativeManager.GetNarrativeMode(tlePromoPoi.Narrative);

                    playPopupSound2?.Invoke();
                    bool repeatable = !narrativeMode.IsModeAlreadyWatched;
                    bool sideModeOrEvent = story.IsSideMission() || story.IsEvent();

                    photoConfirmation = new PhotoConfirmation(repeatable, sideModeOrEvent, -1);
                    photoConfirmation.Show(this, () =>
                    {
                        GameInstance.CampaignManager.MainStory = GameInstance.StoryManager.CurrentMainStoryFromCollection();
                        StoryProxy.Story tlePromoStory = GameInstance.StoryManager.GetStory(narrativeMode.ID);
                        
                        if (tlePromoStory.IsRepeatable())
                        {
                            tlePromoStory.SetState(StoryProxy.Story.StoryState.Repeatable);
                        }

                        if (tlePromoStory.IsTLE)
                        {
                            TLEStory tleStory = (TLEStory) tlePromoStory;
                            tleStory.SetMustPlayAsTapedPhoto();
                        }

                        Screen screen =  barContainer.GetLastOrDefault();
                        
                        GameInstance.PhotoWallManager.CurrentEnigmaEntryPicture?.SetNarrative(GameInstance.NarrativeManager.GetNarrativeMode(GameInstance.PhotoWallManager.CurrentEnigmaEntryPicture.CharacterEntry.ID).VideoID);

                        async Task DelayClose(Screen screen)
                        {
                            screen.visibleChanged += async (sender, args) =>
                            {
                                await Foundation.Task.Task.Delay(200);
                            };
                        }

                        async void OpenPopup()
                        {
                            await DelayClose(screen);
                            playPopupSound();
                            GameInstance.Main.ShowPopup(ScreenId.FRIENDS_POPUP_OTHER);
                        }
                
                        OpenPopup();
                        
                        return null;
                    }, isSubscribeButton: !narrativeMode.IsModeAlreadyWatched && 
                                          GameInstance.PhotoWallManager.IsPoiWatched(GameInstance.GameDataManager.CampaignDataTable.GetPOIDataByNarrativeId(GameInstance.CampaignManager.nextCharacter.StoryId)) && 
                                          tlePromoPoiId == tlePromoPoiIdTalk);
                    
                    if (photoConfirmation is PhotoConfirmation confirmation)
                    {
                        confirmation.OnTouchedOutside += (sender2, e2) =>
                        {
                            confirmation.IsEnabled = false;
                            confirmation.IsShowing = false;
                            confirmation.visibleChanged += (sender3, evt2) => { RemoveChild(photoConfirmation); };
                        };
                    }
                }
            }
        }

        private void TLERedirection(Game.Story story)
        {
            HandleMainStoryRedirection(story);

            PhotoWallPicture screenPicture = collectionController.GetCurrentComponent<PhotoWallPicture>();

            MainScreen gameScreen = GameInstance.Main.GameScreen as MainScreen;

            if (screenPicture != null)
            {
                bool isEnigmaPicture = screenPicture is Game.PhotoWall.PhotoWallEnigmaEntryPicture;

                if (isEnigmaPicture && currentNarrativeTape.ExclusiveChars.Length > 0)
                {
                    Game.DataTables.CharacterData characterData = GameInstance.GameDataManager.CharacterDataById[currentNarrativeTape.ExclusiveChars[0]];
                    gameScreen.headerPhotowallTabs.characterTabs.currentCharacterTabIndex = gameScreen.headerPhotowallTabs.characterTabs.GetCharacterPhotowallTabIndex(characterData);
                }

                GameInstance.PhotoWallManager.IsStorySelected = true;

                if (gameScreen != null)
                {
                    gameScreen.headerPhotowallTabs.storyTape.OnStoryTapeCompleted(null);
                    gameScreen.OnCloseScreenCompleted += CloseScreenCompleted;
                }
            }

            bool IsUnfinishedNarratingTape()
            {
                string mainStory = GameInstance.StoryManager.CurrentMainStoryFromCollection().GetChild().GetRelatedStoryID();

                foreach (var entry in photoWallCollection.PhotoWallEntries)
                {
                    if (entry.Value.photoWallPicture.GetRelatedStoryID() == mainStory)
                    {
                        var narrativeMode = GameInstance.NarrativeManager.GetNarrativeMode(entry.Value.photoWallPicture.StoryId);

                        return narrativeMode != null && !narrativeMode.IsModeAlreadyWatched;
                    }
                }

                return false;
            }

            async void CloseScreenCompleted(ViewsStackActionArgs<Screen> closeScreenArgs)
            {
                gameScreen.OnCloseScreenCompleted -= CloseScreenCompleted;

                bool isTLE = false;
                Game.PhotoWall.PhotoWallPicture currentPhotoWallPicture = null;

                if (screenPicture != null)
                {
                    isTLE = screenPicture.IsTLE;
                    currentPhotoWallPicture = GetCurrentPhotoWallPicture();
                }

                if (isTLE)
                {
                    if (currentPhotoWallPicture != null)
                    {
                        if (parameters.NarrativeId == null)
                        {
                            if (currentNarrativeTape.IsTape)
                            {
                                string popupSource = "Zone 1";

                                Game.DataTables.CharacterData characterData = GameInstance.GameDataManager.CharacterDataById[currentPhotoWallPicture.CharacterEntry.CharacterId];
                                gameScreen.headerPhotowallTabs.characterTabs.currentCharacterTabIndex = gameScreen.headerPhotowallTabs.characterTabs.GetCharacterPhotowallTabIndex(characterData);
                                gameScreen.screenPopupContainer.ShowPopup(ScreenId.FRIENDS_POPUP_TLE, EventId.None, popupSource);

                                MovieClip friendsPopup = gameScreen.screenPopupContainer.GetCurrentPopup();

                                if (friendsPopup == null)
                                {
                                    gameScreen.OnCloseScreenCompleted -= CloseScreenCompleted;
                                    return;
                                }

                                friendsPopup.GetChild<MovieClip>("widget_content", false).GetNamedChild<ButtonTappableSprite>("btn_tap").TouchBegan += (Sender3, E3) =>
                                {
                                    gameScreen.screenPopupContainer.ClosePopup(ScreenId.FRIENDS_POPUP_TLE);
                                    Global.EntryPoint.TransitionToScene(3);
                                };
                            }
                            else
                            {
                                gameScreen.photoWall.Parameters = parameters;
                            
                                Global.EntryPoint.TransitionToScene(3);
                            }
                        }
                        else
                        {
                            Game.DataTables.CampaignDataTable.LocationData currentLocationData = GameInstance.GameDataManager.GetLocationByPoiIndex(GameInstance.GameDataManager.GetPoiIndexFromStoryID(GameInstance.PlayerProfile.CurrentStory));

                            int currentLocationIndex = GameInstance.GameDataManager.CampaignDataTable.LocationEntries.Select((value, idx) => new
                            {
                                Idx = idx,
                                Value = value
                            }).Where(valuePair => valuePair.Value.LocationId == currentLocationData.Id).Select(anonymousType => new Game.Utils.IndexedValue<int, Game.DataTables.CampaignDataTable.LocationData>(anonymousType.Idx, anonymousType.Value)).First().Idx;

                            if (currentLocationIndex < parameters.NarrativeId.GetLocationIndex())
                            {
                                Game.DataTables.CampaignDataTable.LocationData locationData = GameInstance.GameDataManager.GetLocationByPoiIndex(parameters.NarrativeId.GetLocationIndex());

                                GameInstance.StoryManager.UnlockLocation(locationData);

                                if (gameScreen.photoWall is PhotoWall photoWallEntry)
                                {
                                    string popupSource = "tle_intro";

                                    MovieClip popup = gameScreen.screenPopupContainer.ShowPopup(ScreenId.TLE_NEW_ZONE, EventId.None, popupSource);

                                    ButtonTappableSprite button = popup.GetNamedChild<ButtonTappableSprite>("btn_tap");

                                    button.TouchBegan += (Sender3, E3) =>
                                    {
                                        Game.DataTables.CharacterData characterData = GameInstance.GameDataManager.CharacterDataById[currentNarrativeTape.ExclusiveChars[0]];
                                        gameScreen.headerPhotowallTabs.characterTabs.currentCharacterTabIndex = gameScreen.headerPhotowallTabs.characterTabs.GetCharacterPhotowallTabIndex(characterData);
                                        gameScreen.screenPopupContainer.ClosePopup(ScreenId.TLE_NEW_ZONE);
                                        GameObject sceneGameObject = EntryPoint.instance.gameObject;
                                        if (sceneGameObject != null)
                                        {
                                            var storyTape = sceneGameObject.GetComponentInChildren<Game.Narrative.StoryVideoRewardsManager>();

                                            if (storyTape != null)
                                            {
                                                storyTape.StartTape();
                                            }
                                        }
                                    };
                                }
                            }
                            else
                            {
                                gameScreen.photoWall.Parameters = parameters;
                                Global.EntryPoint.TransitionToScene(3);
                            }
                        }
                    }
                    else
                    {
                        gameScreen.photoWall.Parameters = parameters;
                        Global.EntryPoint.TransitionToScene(3);
                    }
                }
                else
                {
                    if (StoryHelper.IsStoryMainOrHasMainMissions(story))
#pragma warning disable 162
                    {
                        Game.DataTables.CharacterData characterData = GameInstance.GameDataManager.CharacterDataById[currentNarrativeTape.ExclusiveChars[0]];
                        gameScreen.headerPhotowallTabs.characterTabs.currentCharacterTabIndex = gameScreen.headerPhotowallTabs.characterTabs.GetCharacterPhotowallTabIndex(characterData);
                        
                        if (IsUnfinishedNarratingTape())
                        {
                            gameScreen.photoWall.Parameters = parameters;
                            Global.EntryPoint.TransitionToScene(3);
                        }
                        
                        return;
                    }
#pragma warning restore 162

                    MovieClip popup = gameScreen.screenPopupContainer.ShowPopup(ScreenId.FRIENDS_POPUP_TLE, EventId.None, story.IsSideMission() ? "TLE_sm" : "ev");

                    ButtonTappableSprite button = popup.GetChild<MovieClip>("widget_content", false).GetNamedChild<ButtonTappableSprite>("btn_tap");

                    button.TouchBegan += (Sender3, E3) =>
                    {
                        Game.DataTables.CharacterData characterData = GameInstance.GameDataManager.CharacterDataById[currentNarrativeTape.ExclusiveChars[0]];
                        gameScreen.headerPhotowallTabs.characterTabs.currentCharacterTabIndex = gameScreen.headerPhotowallTabs.characterTabs.GetCharacterPhotowallTabIndex(characterData);
                        gameScreen.screenPopupContainer.ClosePopup(ScreenId.FRIENDS_POPUP_TLE);
                        Global.EntryPoint.TransitionToScene(3);
                    };
                }
            }
        }

        private void LevelIntro_EnterFrame(object sender, EventArgs e)
        {
            HandleTouch(sender);
        }

        protected override void OnRemovedFromStage(object sender, EventArgs e)
        {
            base.OnRemovedFromStage(sender, e);

            if (photoWallCollection != null)
            {
                photoWallCollection.RewardTap -= PhotoWallCollection_RewardTap;
            }

            TryDisposeTooltip();

            HideRevealParticle();
            
            btnClose.TouchTap -= BtnClose_TouchTap;
            btnLeft.TouchTap -= BtnLeft_TouchTap;
            btnRight.TouchTap -= BtnRight_TouchTap;
            touchArea.TouchTap -= TouchAreaTapped;
        }

        private void TouchAreaTapped(object sender, TouchEventArgs touchEvent)
        {
#if UNITY_EDITOR || STAGING
            HandleTouch(sender);
#endif
        }
        
        async private void BtnLeft_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            playStoryButtonSound();
            
            while (collectionController.currentState != CollectionController.ControllerState.Idle)
            {
                await new Foundation.Task.WaitNextFrame();
            }
            
            var pageProgress = collectionController.GetPageProgress();
            
            OnScrollTo(((float)pageProgress * 100) - Height, ScrollPosition.Top);
        }
        async private void BtnRight_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            playStoryButtonSound();
            
            while (collectionController.currentState != CollectionController.ControllerState.Idle)
            {
                await new Foundation.Task.WaitNextFrame();
            }
            
            var pageProgress = collectionController.GetPageProgress();
            
            OnScrollTo(((float)pageProgress * 100) + Height, ScrollPosition.Top);
        }

         async private void BtnClose_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            while (collectionController.currentState != CollectionController.ControllerState.Idle)
            {
                await new Foundation.Task.WaitNextFrame();
            }

            collectionController.MoveToCurrentReward().AddContinuation(tweener =>
            {
                playButtonSound();
                OnClose?.Invoke();
                Game.Narrative.NarrativeHelper.JumpToOpenedEvent();
                btnClose.InvokePressedEvent(this, EventArgs.Empty);
            });
        }
        
        public void ShowTutorialHandOnFirstEntry(Func<Game.PhotoWall.PhotoWallEntry, bool> predicate, Vector2 offset = default, CancellationToken cancellationToken = default)
        {
            for (int viewNumberAssetBundleIndex = 0; viewNumberAssetBundleIndex < GameInstance.PhotoWallManager.NbViewNumberAssetBundles; viewNumberAssetBundleIndex++)
            {
                photoWallCollection.GetViewNumberInstances(viewNumberAssetBundleIndex);
            }

            cancellationToken.ThrowIfCancellationRequested();
            
            var gameObject = photoWallCollection.PhotoWallEntries.FirstOrDefault(entry => predicate(entry.Value)).Key;

            if (gameObject == null)
            {
                return;
            }
            
            cancellationToken.ThrowIfCancellationRequested();
            
            var entry = photoWallCollection.PhotoWallEntries[gameObject];

            HideTutorialHand();
            DisplayTutorialHand(entry.transform.gameObject, 0 + offset.x, 100 + offset.y);

            cancellationToken.Register(HideTutorialHand);
        }

        public void HideTutorialHand()
        {
            base.HideTutorialHand(hand);
        }

        public void EnableScrolling(bool enable)
        {
            collectionController.Disabled = !enable;
        }
    }
}
