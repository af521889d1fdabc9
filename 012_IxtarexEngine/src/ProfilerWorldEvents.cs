using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The profiler scopes of a world's work: each opens a profiler event named after the step,
	/// which the returned scope closes.
	/// </summary>
	public static class ProfilerWorldEvents
	{
		public static IDisposable BeforeConstructNative()
		{
			return Scope("World.ConstructNative");
		}

		public static IDisposable Update(World world, double dt)
		{
			return Scope("World.Update");
		}

		public static IDisposable SynchronizeTransformations(World world)
		{
			return Scope("World.SynchronizeTransformations");
		}

		public static IDisposable HideLoadingMenu(World world)
		{
			return Scope("World.HideLoadingMenu");
		}

		public static IDisposable LoadScene(World world, LevelArguments parameters)
		{
			return Scope("World.LoadScene");
		}

		public static IDisposable SaveToStream(World world)
		{
			return Scope("World.SaveToStream");
		}

		public static IDisposable SaveToFile(World world)
		{
			return Scope("World.SaveToFile");
		}

		private static IDisposable Scope(string name)
		{
			return new Profiler.ScopedEvent(name);
		}
	}
}
