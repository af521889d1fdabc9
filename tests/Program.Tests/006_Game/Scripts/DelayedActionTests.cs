using Game.Scripts;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// A delayed action (a board effect put off by a delay) runs once when its delay has run out
	/// over the frames, or at its destruction when asked to and not yet run.
	/// </summary>
	public class DelayedActionTests
	{
		public DelayedActionTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void TheActionRunsOnceAfterItsDelayOrWhenDestroyedFirst()
		{
			Time frame = Time.DeltaTime;
			try
			{
				Time.DeltaTime = 0.3f;
				int runs = 0;
				var delayed = new GameObject("Effect").AddComponent<DelayedAction>();
				delayed.Init(0.5f, () => runs++);
				delayed.OnUpdate();
				Assert.Equal(0, runs);
				delayed.OnUpdate();
				delayed.OnUpdate();
				Assert.Equal(1, runs);

				int onDestroy = 0;
				var early = new GameObject("Effect").AddComponent<DelayedAction>();
				early.Init(5f, () => onDestroy++, true);
				early.OnUpdate();
				early.Destroy();
				Assert.Equal(1, onDestroy);
			}
			finally
			{
				Time.DeltaTime = frame;
			}
		}

		/// <summary>
		/// A delayed object action hands the member it names its parameters, read from their text
		/// as the types the method or the property takes.
		/// </summary>
		[Fact]
		public void TheObjectActionPassesItsParametersAsTheMemberTakesThem()
		{
			Time frame = Time.DeltaTime;
			try
			{
				Time.DeltaTime = 1f;
				var stage = new GameObject("Stage").AddComponent<Game.Scripts.Stages.Stage>();
				object state = null;
				stage.OnStateChange += s => state = s;

				var callObject = new GameObject("Action");
				callObject.SetActive(false);
				var call = callObject.AddComponent<DelayedGameObjectAction>();
				call.Target = stage.GameObject;
				call.ActionName = "SetFulfilled";
				call.Parameters = new System.Collections.Generic.List<string> { "true", "won" };
				callObject.SetActive(true);
				call.Init(0.5f);
				call.OnUpdate();
				Assert.True(stage.Fulfilled);
				Assert.Equal("won", state);

				var setObject = new GameObject("Action");
				setObject.SetActive(false);
				var set = setObject.AddComponent<DelayedGameObjectAction>();
				set.Target = stage.GameObject;
				set.ActionName = "transitionLength";
				set.Parameters = new System.Collections.Generic.List<string> { "0.25" };
				setObject.SetActive(true);
				set.Init(0.5f);
				set.OnUpdate();
				Assert.Equal(0.25f, stage.TransitionLength);
			}
			finally
			{
				Time.DeltaTime = frame;
			}
		}
	}
}
