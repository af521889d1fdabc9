using System;
using System.IO;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// E05: a particle system (ParticleSystem3Component) hands its time scale and its animation
	/// schedule to its native particle system, which the native stand-in keeps.
	/// </summary>
	public unsafe class ParticleSystemTests
	{
		public ParticleSystemTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		static IntPtr StandInEntry(string entry)
		{
			return NativeLibrary.GetExport(NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, Stubs.NativeStandIn.FileName)), entry);
		}

		[Fact]
		public void TheTimeScaleAndTheScheduleReachTheNativeParticleSystem()
		{
			var particles = new GameObject("sparks").AddComponent<ParticleSystem3Component>();

			particles.TimeScale = 0.5f;
			particles.AnimationSchedule = ParticleAnimationSchedule.OnRender;

			IntPtr native = ((INativeReference)particles).Self;
			Assert.NotEqual(IntPtr.Zero, native);
			Assert.Equal(0.5f, ((delegate* unmanaged[Cdecl]<IntPtr, float>)StandInEntry("ParticleSystem3Component_GetTimeScale"))(native));
			Assert.Equal(ParticleAnimationSchedule.OnRender, ((delegate* unmanaged[Cdecl]<IntPtr, ParticleAnimationSchedule>)StandInEntry("ParticleSystem3Component_GetAnimationSchedule"))(native));
		}
	}
}
