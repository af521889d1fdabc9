using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.Rendering
{
	/// <summary>
	/// A procedural texture's animation sampler samples its curves at its step over the keys' span
	/// (the last sample at the last key), hands the native sampler the times and the tracks'
	/// values side by side, and sends them again when a curve changes.
	/// </summary>
	public class ProceduralTextureTests
	{
		const string Entry = "PS3AnimationSampler_SetTimesAndValues_private";
		static float[] sentTimes;
		static float[] sentValues;

		public ProceduralTextureTests()
		{
			Stubs.NativeStandIn.Map(typeof(MainLoop).Assembly);
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void SetTimesAndValues(IntPtr sampler, IntPtr times, IntPtr values, int count)
		{
			sentTimes = new float[count];
			Marshal.Copy(times, sentTimes, 0, count);
			sentValues = new float[count * 2];
			Marshal.Copy(values, sentValues, 0, count * 2);
		}

		[Fact]
		public unsafe void TheSamplerSamplesItsCurvesAtItsStepAndResendsWhenOneChanges()
		{
			var rising = new Curve();
			rising.Add(new CurveKey(0f, 0f), CurveInterpolation.Linear);
			rising.Add(new CurveKey(1.2f, 1.2f), CurveInterpolation.Linear);
			var flat = new Curve();
			flat.Add(new CurveKey(5f, 0f), CurveInterpolation.Linear);

			var sampler = new PS3AnimationSampler();
			sampler.DiscretizationStep = 0.5f;
			sampler.AnimationCurves = new List<PS3AnimationTrack> { new PS3AnimationTrack(rising), new PS3AnimationTrack(flat) };
			StandInOverrides.Set(Entry, (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr, int, void>)&SetTimesAndValues);
			try
			{
				sampler.Bind(new IntPtr(1), true);
				Assert.Equal(new[] { 0f, 0.5f, 1f, 1.2f }, sentTimes);
				Assert.Equal(new[] { 0f, 5f, 0.5f, 5f, 1f, 5f, 1.2f, 5f }, sentValues);

				sentTimes = null;
				flat.Add(new CurveKey(7f, 2.4f), CurveInterpolation.Linear);
				Assert.Equal(6, sentTimes.Length);
				Assert.Equal(2.4f, sentTimes[5], 4);
			}
			finally
			{
				StandInOverrides.Set(Entry, IntPtr.Zero);
			}
		}
	}
}
