using System;
using System.Collections.Generic;
using Game.Scripts.Events;
using Game.Tutorials;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Tutorials
{
	/// <summary>
	/// G45: the tutorial manager starts the first booter whose condition holds, in the booters'
	/// order; a finished tutorial is recorded in the save, never boots again, and the next one
	/// starts.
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

		[Fact]
		public void TheFirstHoldingBooterStartsAndAFinishedOneGivesWayToTheNext()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<EventManager>();
				var tutorials = player.AddComponent<TutorialManager>();
				Steps.Started.Clear();
				tutorials.TutorialBooters.AddRange(new[] { Boot("Story", false), Boot("Skill", true), Boot("Album", true) });

				tutorials.TryToStartNextTutorial();
				Assert.Equal(new[] { "Skill" }, Steps.Started);

				((Steps)tutorials.CurrentTutorial).Complete();
				Assert.Contains("Skill", tutorials.SaveData.FinishedTutorials);
				Assert.Null(tutorials.TutorialBooters[1].Constructor);
				Assert.Equal(new[] { "Skill", "Album" }, Steps.Started);
				Assert.Equal("Album", tutorials.CurrentTutorial.TutorialID);
			});
		}
	}
}
