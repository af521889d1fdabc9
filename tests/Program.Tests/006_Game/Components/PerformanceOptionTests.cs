using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Game.Components;
using Ixtarex.Engine;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The game's settings follow the performance options of the running program: the game's
	/// applier registers with the options system and takes the options it knows.
	/// </summary>
	[Collection("Start")]
	public unsafe class PerformanceOptionTests
	{
		class Provider : IPerformanceOptionProvider
		{
			public IReadOnlyDictionary<string, object> Options { get; set; }
		}

		[Fact]
		public void TheGamesApplierTakesTheOptionsItKnowsOnceItIsCreated()
		{
			GameRun.InWorld(application =>
			{
				var system = application.FindSystem<PerformanceOptionSystem>();
				system.AddProvider(new Provider
				{
					Options = new Dictionary<string, object> { { "OptimizedComponentUpdateCooldown", 3L }, { "Unknown", 5 } },
				});
				var settings = new GameObject(application.World, "Settings");
				application.World.Root.AddChild(settings);

				var applier = settings.AddComponent<GamePerformanceOptionApplier>();

				Assert.Equal(3, applier.OptimizedComponentUpdateCooldown);
				Assert.False(applier.ApplyPerformanceOption("Unknown", 5));
			});
		}

		static float renderScale;

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void SetRenderScaleFactor(float factor) { renderScale = factor; }

		/// <summary>
		/// A profile's render scale reaches the platform, and its game options (named after the
		/// game definition's) reach the game definition through its profile component.
		/// </summary>
		[Fact]
		public void AProfilesRenderScaleReachesThePlatformAndItsGameOptionsTheGameDefinition()
		{
			renderScale = 0;
			StandInOverrides.Set("PlatformInfo_SetRenderScaleFactor", (IntPtr)(delegate* unmanaged[Cdecl]<float, void>)&SetRenderScaleFactor);
			try
			{
				GameRun.InWorld(application =>
				{
					application.FindSystem<PerformanceOptionSystem>().AddProvider(new Provider
					{
						Options = new Dictionary<string, object> { { "RenderScaleFactor", 0.75 }, { "PhysicsFramerate", 60L }, { "Unknown", 5 } },
					});
					var settings = new GameObject(application.World, "Settings");
					application.World.Root.AddChild(settings);
					settings.AddComponent<GamePerformanceOptionApplier>();
					var profile = application.GameDefinition.AddComponent<GameOptionPerformanceProfileComponent>();

					Assert.Equal(0.75f, renderScale);
					Assert.Equal(60f, application.GameDefinition.GetComponent<GameDefinitionComponent>().PhysicsFramerate);
					Assert.False(profile.ApplyPerformanceOption("Unknown", 5));
				});
			}
			finally
			{
				StandInOverrides.Set("PlatformInfo_SetRenderScaleFactor", IntPtr.Zero);
			}
		}
	}
}
