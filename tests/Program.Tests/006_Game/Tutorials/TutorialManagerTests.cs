using System;
using System.Collections.Generic;
using System.Linq;
using Game.Scripts.Events;
using Game.Tutorials;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Tutorials
{
	/// <summary>
	/// The tutorial manager starts the first booter whose condition holds, in the booters'
	/// order; a finished tutorial is recorded in the save and the next one starts; a cancelled one
	/// keeps its booter.
	/// </summary>
	[Collection("Start")]
	public class TutorialManagerTests
	{
		class When : ITutorialCondition
		{
			public bool Holds;
			public void Activate() { }
			public void Deactivate() { }
			public bool IsConditionValid() => Holds;
		}

		class Steps : ITutorial
		{
			public string TutorialID { get; set; }
			public bool IsCompleted { get; private set; }
			public event EventHandler FinishedCompleting;
			public event EventHandler FinishedCancelling;
			public void Start() => Started.Add(TutorialID);
			public void Cancel() => FinishedCancelling?.Invoke(this, EventArgs.Empty);
			public void Complete()
			{
				IsCompleted = true;
				FinishedCompleting?.Invoke(this, EventArgs.Empty);
			}
			public static readonly List<string> Started = new List<string>();
		}

		static Booter Boot(string id, bool holds) => new Booter(booter => new Steps { TutorialID = booter.TutorialID })
		{
			TutorialID = id,
			Condition = new When { Holds = holds },
		};

		/// <summary>
		/// A tutorial manager in a player's world, with no tutorial started yet.
		/// </summary>
		static TutorialManager AddTutorials(GameApplication application)
		{
			var player = RewardFacadeTests.AddPlayer(application);
			player.AddComponent<EventManager>();
			Steps.Started.Clear();
			return player.AddComponent<TutorialManager>();
		}

		[Fact]
		public void TheFirstHoldingBooterStartsAndAFinishedOneGivesWayToTheNext()
		{
			GameRun.InWorld(application =>
			{
				var tutorials = AddTutorials(application);
				var skill = Boot("Skill", true);
				tutorials.TutorialBooters.AddRange(new[] { Boot("Story", false), skill, Boot("Album", true) });

				tutorials.TryToStartNextTutorial();
				Assert.Equal(new[] { "Skill" }, Steps.Started);

				// A tutorial's condition no longer holds once it is done.
				((When)skill.Condition).Holds = false;
				((Steps)tutorials.CurrentTutorial).Complete();
				Assert.Contains("Skill", tutorials.SaveData.FinishedTutorials);
				Assert.Null(tutorials.TutorialBooters[1].Constructor);
				Assert.Equal(new[] { "Skill", "Album" }, Steps.Started);
				Assert.Equal("Album", tutorials.CurrentTutorial.TutorialID);
			});
		}

		[Fact]
		public void OnlyTheGivenBootersAreTriedAndACancelledTutorialCanBootAgain()
		{
			GameRun.InWorld(application =>
			{
				var tutorials = AddTutorials(application);
				var boss = Boot("Boss", true);
				tutorials.TutorialBooters.AddRange(new[] { Boot("Skill", true), boss });

				tutorials.TryToStartNextTutorial(new List<Booter> { boss });
				Assert.Equal(new[] { "Boss" }, Steps.Started);

				tutorials.CurrentTutorial.Cancel();
				Assert.Equal(new[] { "Boss", "Skill" }, Steps.Started);
				tutorials.CurrentTutorial.Cancel();
				Assert.Equal(new[] { "Boss", "Skill", "Skill" }, Steps.Started);
				Assert.Empty(tutorials.SaveData.FinishedTutorials);
				Assert.NotNull(boss.Constructor);
			});
		}

		[Fact]
		public void AFinishedTutorialIsNotBootedAgainThoughItsConditionHoldsNorInTheNextSession()
		{
			GameRun.InWorld(application =>
			{
				var tutorials = AddTutorials(application);
				tutorials.TutorialBooters.AddRange(new[] { Boot("Tutorial_Booter_LevelStart", true), Boot("Album", true) });
				tutorials.TryToStartNextTutorial();
				((Steps)tutorials.CurrentTutorial).Complete();
				Assert.Equal(new[] { "Tutorial_Booter_LevelStart", "Album" }, Steps.Started);
				tutorials.GameObject.Destroy();

				// The next session makes the game's own booters once online services are up.
				var next = AddTutorials(application);
				next.GameObject.AddComponent<Features>();
				next.OnCaptainPlanetInitialized(true);
				var hard = next.HardTutorialBooters.Select(booter => booter.TutorialID).ToList();
				Assert.Contains("Tutorial_Booter_LevelEnd", hard);
				Assert.DoesNotContain("Tutorial_Booter_LevelStart", hard);
			});
		}
			/// <summary>
		/// A level played by the player, who holds the tutorial manager with the game's own booters
		/// (made once online services are up), none started yet.
		/// </summary>
		static (Game.Scripts.GameLogic, TutorialManager) StartBooters(GameApplication application)
		{
			var (logic, quests) = QuestManagerTests.AddQuests(application);
			var tutorials = quests.GameObject.AddComponent<TutorialManager>();
			tutorials.OnCaptainPlanetInitialized(true);
			Assert.Empty(tutorials.SaveData.FinishedTutorials);
			return (logic, tutorials);
		}

		/// <summary>
		/// A try that starts nothing leaves the conditions listening, and a condition that
		/// becomes valid starts its tutorial at once: the level's end, a skill used, the character
		/// page shown.
		/// </summary>
		[Fact]
		public void AConditionThatBecomesValidStartsItsTutorialAtOnce()
		{
			GameRun.InWorld(application =>
			{
				var (logic, tutorials) = StartBooters(application);

				QuestManagerTests.WinLevel(logic);
				Assert.Equal(new[] { "Tutorial_Booter_LevelEnd" }, tutorials.SaveData.FinishedTutorials);

				EventManager.Instance.OnSkillActivated(null);
				EventManager.Instance.OnShowCharacterProgress();
				Assert.Contains("Tutorial_Booter_Skill", tutorials.SaveData.FinishedTutorials);
				Assert.Contains("Tutorial_Booter_CharacterPageStart", tutorials.SaveData.FinishedTutorials);
			});
		}

		/// <summary>
		/// The app's focus is back before its handlers run, so the manager's try on regaining
		/// it leaves the conditions listening.
		/// </summary>
		[Fact]
		public void TheConditionsListenAgainOnceTheAppRegainsTheFocus()
		{
			GameRun.InWorld(application =>
			{
				var (logic, tutorials) = StartBooters(application);
				Focus("_OnAppFocusLost");
				Focus("_OnAppFocusGained");

				QuestManagerTests.WinLevel(logic);

				Assert.True(AppLifecycle.IsFocused);
				Assert.Contains("Tutorial_Booter_LevelEnd", tutorials.SaveData.FinishedTutorials);
			});
		}

		/// <summary>
		/// What the native core calls when the app's window loses or regains the focus.
		/// </summary>
		static void Focus(string callback) => typeof(GameApplication).GetMethod(callback, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
	}
}
