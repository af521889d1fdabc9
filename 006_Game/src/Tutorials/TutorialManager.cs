/*
 * Decides which tutorial runs and when. Once the service reports it is initialized, the manager
 * builds an ordered list of booters, each pairing an ID with a start condition and a factory. It
 * clears the factories of booters the save records as finished, then tries to start one. A null
 * factory marks a finished booter throughout. While a tutorial runs, all conditions are
 * deactivated. After a finish or cancel the next booter is tried, and if none starts the
 * conditions are reactivated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.Components;
using Ixtarex.Aspects;
using Game.SaveData;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.Quests;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using Game.Levels;

namespace Game.Tutorials
{
	[Ixtarex.Engine.Component("Tutorials/TutorialManager", false)]
	public partial class TutorialManager : Game.Components.PermanentComponent<TutorialManagerSaveData>, Ixtarex.Aspects.IFastAccess
	{
#region Properties

		public string kNarrativeIntroTutorialNarrativeID { get; } = "Onboarding_NarrativeIntro";

		/// <summary>
		/// The location tutorial's two steps both highlight and click this same point of interest.
		/// </summary>
		public const string kFirstCharacterUnlockTutorialPOI = "Loc1_Building1";

		/// <summary>
		/// Set-only. The static field behind it starts true and gates condition activation at
		/// initialization and the retry on focus regain.
		/// </summary>
		[Debug("Tutorial")]
		public static bool EnableTutorial
		{
			[PrototypeProperty("Disable tutorial", true, new string[] {})]
			set => enableTutorial = value;
		}
		static bool enableTutorial = true;

		public ITutorial CurrentTutorial { get; private set;}
		/// <summary>
		/// True from StartTutorial until the finish or cancel handler clears it. Focus regain only
		/// retries while it is false.
		/// </summary>
		bool isTutorialRunning;

		public bool IsGoldEnabledAfterLevel { private get; set; }

		/// <summary>
		/// List order is priority order: TryToStartNextTutorial starts the first eligible booter it
		/// meets.
		/// </summary>
		public List<Booter> TutorialBooters { get; private set; } = new List<Booter>();

		/// <summary>
		/// The hard tutorial lists (013 HardTutorialListA/B) register here from their static
		/// constructors: each gives its booters, in order, as it is enumerated.
		/// </summary>
		static readonly List<System.Func<IEnumerable<Booter>>> hardTutorialLists = new List<System.Func<IEnumerable<Booter>>>();

		public static void RegisterHardTutorialList(System.Func<IEnumerable<Booter>> getList)
		{
			hardTutorialLists.Add(getList);
		}
		public IEnumerable<Booter> HardTutorialBooters
		{
			get
			{
				// Reading this property changes TutorialBooters. Finished booters, those with a
				// null factory, are removed for good, so TryGetProceedingTutorials with
				// includeFinished can no longer find them afterwards.
				TutorialBooters.RemoveAll(x => x.Constructor == null);

				List<string> hardTutorialIDs = new List<string>()
				{
					"Tutorial_Booter_Story",
					"Tutorial_Booter_Location",
					"Tutorial_Booter_Challenge",
					"Tutorial_Booter_Skill",
					"Tutorial_Booter_CharacterPageStart",
					"Tutorial_Booter_CharacterPageUpgrade",
					"Tutorial_Booter_LevelEnd",
					"Tutorial_Booter_LevelStart"
				};

				// Disable Companions tutorial/requirement
				if (Find.First<Features>().CompanionsRootFeature.AreCompanionsEnabled)
				{
					hardTutorialIDs.Add("Tutorial_Booter_CompanionsUnlocked");
					hardTutorialIDs.Add("Tutorial_Booter_CompanionsLiked");
				}
				else
				{
					// With companions off, their booters are dropped from the main list as well as
					// left out of the filter.
					TutorialBooters.RemoveAll(x => x.TutorialID == "Tutorial_Booter_CompanionsUnlocked");
					TutorialBooters.RemoveAll(x => x.TutorialID == "Tutorial_Booter_CompanionsLiked");
				}

				// Disable Social
				if (Find.First<Features>().SocialFeature.IsSocialEnabled)
				{
					hardTutorialIDs.Add("Tutorial_Booter_ShopUnlocked");
				}
				else
				{
					TutorialBooters.RemoveAll(x => x.TutorialID == "Tutorial_Booter_ShopUnlocked");
				}

				// Where is lazy, so the result reads TutorialBooters only when enumerated. Adding
				// to or removing from that list during enumeration makes the List enumerator
				// throw.
				return TutorialBooters.Where((booter, i) => hardTutorialIDs.Contains(booter.TutorialID));
			}
		}
#endregion

#region Game Events

		/// <summary>
		/// Subscribes to game restart, the service's initialized callback and app focus changes.
		/// Only the focus handlers are removed again in OnStop.
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();

			Find.First<EventManager>().OnGameRestart += OnGameRestart;

			Ixtarex.CaptainPlanet.CaptainPlanet.Instance.ListenInitialized(OnCaptainPlanetInitialized);

			GameApplication.Instance.AppFocusLost += OnAppFocusLost;
			GameApplication.Instance.AppFocusGained += OnAppFocusGained;
		}

		void OnGameRestart(GameRestartEventArgs args)
		{
			if (CurrentTutorial != null && ! CurrentTutorial.IsCompleted)
			{
				CurrentTutorial.Cancel();
			}
		}

		/// <summary>
		/// The booter list is empty until CreateTutorialBooters fills it here, so no booter can be
		/// used before this runs.
		/// </summary>
		public void OnCaptainPlanetInitialized(bool initialized)
		{
			CreateTutorialBooters(TutorialBooters);
			// A tutorial the save records as finished is finished for its booter too.
			TutorialBooters.FindAll(booter => SaveData.FinishedTutorials.Contains(booter.TutorialID)).ForEach(booter => booter.Constructor = null);

			// Conditions are activated here only when tutorials are enabled. The start attempt
			// below runs either way and reactivates conditions itself if nothing starts.
			if(enableTutorial)
			{
				ActivateTutorialBooters();
			}

			TryToStartNextTutorial();
		}

		public override void OnStop()
		{
			base.OnStop();

			GameApplication.Instance.AppFocusLost -= OnAppFocusLost;
			GameApplication.Instance.AppFocusGained -= OnAppFocusGained;
		}

		void OnAppFocusLost()
		{
			persistence.MarkAsDirty(SerializedName, true);
		}

		void OnAppFocusGained()
		{
			// No retry while a tutorial runs, since a start would replace CurrentTutorial.
			if(!isTutorialRunning && enableTutorial)
			{
				TryToStartNextTutorial();
			}
		}
		#endregion

#region Booters
		void ActivateTutorialBooters()
		{
			// Nothing is activated while the app is out of focus. OnAppFocusGained later calls
			// TryToStartNextTutorial, which activates them again.
			if (AppLifecycle.IsFocused)
			{
				foreach (Booter booter in TutorialBooters)
				{
					booter.Condition.Activate();
				}
			}
		}

		void DeactivateTutorialBooters()
		{
			Game.Scripts.UI.Dialog.Selection.CameraFocusManager.Instance.SetInputState(Game.Scripts.UI.Dialog.Selection.CameraFocusManager.InputKind.None);

			foreach (Booter booter in TutorialBooters)
			{
				booter.Condition.Deactivate();
			}
		}

		void StartTutorial(Booter tutorialBooter)
		{
			// Conditions go quiet first so no booter fires during this tutorial. They stay off
			// until a finish or cancel leads to TryToStartNextTutorial.
			DeactivateTutorialBooters();
			
			isTutorialRunning = true;

			CurrentTutorial = tutorialBooter.Constructor(tutorialBooter);
			// Handlers are attached before Start, so a tutorial that finishes or cancels inside
			// Start still reaches this manager.
			CurrentTutorial.FinishedCompleting += (sender, args) => OnTutorialFinished();
			CurrentTutorial.FinishedCancelling += (sender, args) => OnTutorialCancelled();
			CurrentTutorial.Start();

			// A partial hook: unless another part of the class gives it a body, the call compiles
			// away.
			OnTutorialStarted();

			persistence.MarkAsDirty(SerializedName, true);
		}
#endregion

#region Tutorial Events
		public void SetTutorialFinished(string tutorialId)
		{
			Find.First<EventManager>().FireEvent(tutorialId);
			// The event fires before the ID is added to the save's finished list.
			AddToTraining(tutorialId);
		}

		void AddToTraining(string tutorialId)
		{
			SaveData.FinishedTutorials.Add(tutorialId);
		}

		partial void OnTutorialStarted();

		partial void OnTutorialEnded();

		/// <summary>
		/// The ID is recorded first, then the booter's factory is cleared so it is never chosen
		/// again. isTutorialRunning is cleared before TryToStartNextTutorial, which may start the
		/// next tutorial and set it back to true. OnTutorialEnded therefore runs after the next one
		/// may have started.
		/// </summary>
		void OnTutorialFinished()
		{
			SetTutorialFinished(CurrentTutorial.TutorialID);

			Booter finishedBooter = TutorialBooters.Find(x => x.TutorialID == CurrentTutorial.TutorialID);
			finishedBooter.Constructor = null;

			// If the lookup yields null, no quests are tried.
			Find.First<QuestManager>()?.TryToStartQuests();

			isTutorialRunning = false;

			TryToStartNextTutorial();

			OnTutorialEnded();

			persistence.MarkAsDirty(SerializedName, true);
		}

		/// <summary>
		/// Unlike a finish, a cancel keeps the booter's factory, so the same tutorial can start
		/// again at once if its condition still holds. Quests are tried after the next tutorial,
		/// not before it as on finish.
		/// </summary>
		void OnTutorialCancelled()
		{
			isTutorialRunning = false;

			TryToStartNextTutorial();

			OnTutorialEnded();

			persistence.MarkAsDirty(SerializedName, true);

			Find.First<QuestManager>()?.TryToStartQuests();
		}

		/// <summary>
		/// The ID of a numbered tutorial: "Tutorial" and its number.
		/// </summary>
		public static string GetTutorialID(TutorialType tutorial) => "Tutorial" + (int)tutorial;

		/// <summary>
		/// The booter of the numbered tutorial while it is still to run (or, with includeFinished,
		/// at all); null when there is none.
		/// </summary>
		public Booter TryGetProceedingTutorials(TutorialType tutorial, bool includeFinished)
			=> TutorialBooters.Find(booter => booter.TutorialID == GetTutorialID(tutorial) && (includeFinished || booter.Constructor != null));

		/// <summary>
		/// Starts the numbered tutorial when its condition holds.
		/// </summary>
		public void TryTriggerTutorial(TutorialType tutorial)
			=> TryToStartNextTutorial(TutorialBooters.FindAll(booter => booter.TutorialID == GetTutorialID(tutorial)));

		/// <summary>
		/// Starts at most one tutorial: the first booter still to run, in list order, whose condition
		/// holds. Passing null checks all booters. When none starts, the conditions listen again.
		/// </summary>
		public void TryToStartNextTutorial(List<Booter> booters = null)
		{
			// Deactivating first means conditions are checked from a quiet state. The return after
			// StartTutorial leaves them off.
			DeactivateTutorialBooters();

			if (booters == null)
			{
				booters = TutorialBooters;
			}
			
			// If every booter is finished, no start is tried.
			if (booters.Exists(x => x.Constructor != null))
			{
				// Example: if the location booter is finished and both the challenge and skill
				// conditions hold, only the challenge tutorial starts, because it comes first in
				// the list.
				foreach (Booter booter in booters)
				{
					if (booter.Constructor != null && booter.Condition.IsConditionValid())
					{
						StartTutorial(booter);
						return;
					}
				}
			}

			// Reached when no booter started, including when the passed list is empty or fully
			// finished. It reactivates every booter, not just the ones passed in.
			ActivateTutorialBooters();
		}

#endregion
		
#region CreateTutorialBooters
		/// <summary>
		/// Appends booters in priority order: companion unlock and like (only with companions on),
		/// shop (only with social on), location, challenge, skill, level start, level end,
		/// character page start, character upgrade, story. Every booter except challenge, skill and
		/// story wraps its condition in SofterTutorialCondition.
		/// </summary>
		void CreateTutorialBooters(List<Booter> booters)
		{
			#region Companion
			if (Find.First<Features>().CompanionsRootFeature.AreCompanionsEnabled)
			{
				// Unlock First Companion
				Booter companionUnlockBooter = new Booter();
				companionUnlockBooter.TutorialID = "Tutorial_Booter_CompanionsUnlocked";
				companionUnlockBooter.Condition = new SofterTutorialCondition(new CompanionsTutorialCondition(new List<string>{TutorialID.Tutorial_AlassKWhale, TutorialID.Tutorial_AlassKWhale_Alt, TutorialID.Tutorial_SonOfNA_AlassKWhale_Dialogue_Reward}));
				// Factories are stored, not called, so each tutorial object is built only when
				// StartTutorial runs and receives its own booter.
				companionUnlockBooter.Constructor = (booter_) => { return new TutorialUnlockCompanion(booter_); };
				booters.Add(companionUnlockBooter);

				// Like First Companion
				Booter companionLikedBooter = new Booter();
				companionLikedBooter.TutorialID = "Tutorial_Booter_CompanionsLiked";
				companionLikedBooter.Condition = new SofterTutorialCondition(new CompanionsLikedTutorialCondition(50, 0));
				companionLikedBooter.Constructor = (booter_) => { return new TutorialLikeCompanion(booter_); };
				booters.Add(companionLikedBooter);
			}
			#endregion

	#region Social Tutorial

			if (Find.First<Features>().SocialFeature.IsSocialEnabled)
			{
				Booter socialBooter = new Booter();
				socialBooter.TutorialID = "Tutorial_Booter_ShopUnlocked";
				socialBooter.Condition = new SofterTutorialCondition(new SocialUnlockedTutorialCondition());
				socialBooter.Constructor = (booter_) => { return new SocialTutorial(booter_); };
				booters.Add(socialBooter);
			}

			#endregion

			#region Location Tutorial
			Booter locationBooter = new Booter();
			locationBooter.TutorialID = "Tutorial_Booter_Location";
			locationBooter.Condition = new SofterTutorialCondition(new LocationTutorialCondition());

			// The step array is built anew on every call, highlight first and then click, both on
			// the same point of interest.
			locationBooter.Constructor = (booter_) =>
			{
				TutorialStep[] steps = new TutorialStep[]
				{
					new TutorialHighlightPoiStep(kFirstCharacterUnlockTutorialPOI),
					new TutorialClickPoiStep(kFirstCharacterUnlockTutorialPOI)
				};

				return new Game.Tutorials.Tutorial(booter_, steps);
			};
			booters.Add(locationBooter);
			#endregion

			#region Challenges
			Booter challengeBooter = new Booter();
			challengeBooter.TutorialID = "Tutorial_Booter_Challenge";
			challengeBooter.Condition = new ChallengeTutorialCondition("Loc2_Level11", -1);
			challengeBooter.Constructor = (booter_) => { return new ChallengeTutorial(booter_); };
			booters.Add(challengeBooter);
			#endregion

			#region Skills
			Booter skillBooter = new Booter();
			skillBooter.TutorialID = "Tutorial_Booter_Skill";
			skillBooter.Condition = new SkillTutorialCondition();
			skillBooter.Constructor = (booter_) => { return new SkillTutorial(booter_); };
			booters.Add(skillBooter);
			#endregion

			#region Upgrade

			Booter levelStartBooter = new Booter();
			levelStartBooter.TutorialID = "Tutorial_Booter_LevelStart";
			levelStartBooter.Condition = new SofterTutorialCondition(new LevelManager.LevelStartTutorialCondition());
			levelStartBooter.Constructor = (booter_) => { return new LevelStartTutorial(booter_); };
			booters.Add(levelStartBooter);

			Booter levelEndBooter = new Booter();
			levelEndBooter.TutorialID = "Tutorial_Booter_LevelEnd";
			levelEndBooter.Condition = new SofterTutorialCondition(new LevelManager.LevelEndTutorialCondition());
			levelEndBooter.Constructor = (booter_) => { return new LevelEndTutorial(booter_); };
			booters.Add(levelEndBooter);

			Booter characterUpgradeStartBooter = new Booter();
			characterUpgradeStartBooter.TutorialID = "Tutorial_Booter_CharacterPageStart";
			characterUpgradeStartBooter.Condition = new SofterTutorialCondition(new CharacterUpgradeStartTutorialCondition());
			characterUpgradeStartBooter.Constructor = (booter_) => { return new CharacterUpgradeStartTutorial(booter_); };
			booters.Add(characterUpgradeStartBooter);

			Booter characterUpgradeBooter = new Booter();
			characterUpgradeBooter.TutorialID = "Tutorial_Booter_CharacterPageUpgrade";
			characterUpgradeBooter.Condition = new SofterTutorialCondition(new CharacterUpgradeTutorialCondition());
			characterUpgradeBooter.Constructor = (booter_) => { return new CharacterUpgradeTutorial(booter_); };
			booters.Add(characterUpgradeBooter);

			#endregion

			#region Story

			Booter storyBooter = new Booter();
			storyBooter.TutorialID = "Tutorial_Booter_Story";
			storyBooter.Condition = new HolderNarrativeTutorialCondition();
			storyBooter.Constructor = (booter_) => { return new StoryTutorial(booter_); };
			booters.Add(storyBooter);
			#endregion
		}
#endregion

#region Inner Classes
			/// <summary>
			/// Nested holder whose two values can be written from TutorialManager but read only
			/// inside this class.
			/// </summary>
			class CurrentTutorialData
			{
				public string Id { set; private get; }
				
				public GameTrackingComponent.TutorialProgress Progress { private get; set; }
			}
#endregion

#region FastAccess
		/// <summary>
		/// No keys are registered, so SetFastValue hands the shared helper an empty map.
		/// </summary>
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>();
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			Ixtarex.Aspects.FastAccess.SetFastValue<TutorialManager>(__FastAccessMap, this, token, level, value);
		}
#endregion

		/// <summary>
		/// The map event the tutorial paused on; null while none is.
		/// </summary>
		public Game.Components.CampaignMap.MapEvent pausedMapEvent { get; set; }
	}
}
