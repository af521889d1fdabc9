using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Stubs;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// The start as the launcher makes it: the native main loop (its stand-in) calls back once it
	/// is ready, the application is created headless, the loop runs its frames and ends, and the
	/// application is destroyed.
	/// </summary>
	[Collection("Start")]
	public class StartTests
	{
		static readonly List<string> created = new List<string>();
		static readonly List<string> destroyed = new List<string>();

		[DependsOn(typeof(Dependency))]
		class Dependent : ISystem
		{
			void ISystem.OnCreate() { created.Add(nameof(Dependent)); }
			void ISystem.OnUpdate(double dt) { }
			void ISystem.OnDestroy() { destroyed.Add(nameof(Dependent)); }
		}

		[DependsOn(typeof(GameDefinitionSystem))]
		class Dependency : ISystem
		{
			void ISystem.OnCreate()
			{
				// The engine's systems that it depends on are there before it.
				created.Add(GameApplication.Instance.FindSystem<GameDefinitionSystem>() != null ? nameof(Dependency) : "too early");
			}
			void ISystem.OnUpdate(double dt) { }
			void ISystem.OnDestroy() { destroyed.Add(nameof(Dependency)); }
		}

		[Fact]
		public void RunsFramesThroughTheSystemsInDependencyOrderAndShutsDownCleanly()
		{
			NativeStandIn.Map(typeof(GameApplication).Assembly);
			// A guard only: the test stops the loop itself, three frames after the world is made.
			NativeStandIn.SetFrameLimit(100000);
			int frames = 0;
			bool ended = false;
			GameApplication application = null;
			MainLoop.SetOnEnded(() => ended = true);

			MainLoop.Start(new string[0], MainLoop.ModeType.NativeHostsDotNet, argument =>
			{
				application = GameApplication.Create(new GameApplication.Arguments { Headless = true });
				// Added after the engine's systems, created with the next frame.
				application.AddSystem<Dependent>();
				System.Threading.SendOrPostCallback count = null;
				count = state =>
				{
					if (application.World != null && ++frames == 3)
						MainLoop.Stop();
					else
						application.Context.Post(count, null);
				};
				application.Context.Post(count, null);
				return 0;
			});

			Assert.True(ended);
			Assert.Equal(3, frames);
			Assert.Equal(new[] { nameof(Dependency), nameof(Dependent) }, created);
			Assert.NotNull(application.World);

			GameApplication.Destroy();
			Assert.Null(GameApplication.Instance);
			Assert.Equal(new[] { nameof(Dependent), nameof(Dependency) }, destroyed);
		}
	}
}
