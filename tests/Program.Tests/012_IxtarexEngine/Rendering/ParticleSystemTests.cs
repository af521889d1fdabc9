/*
 * Checks that a ParticleSystem3Component passes its settings to its native particle system, then
 * reads them back through exported entries of the NativeStandIn library. Some tests swap chosen
 * native entries for the static callbacks below through StandInOverrides, and each of those tests
 * resets the entries to IntPtr.Zero in a finally block. The callbacks record their calls into
 * static fields, so the test that uses them clears the list first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// A particle system (ParticleSystem3Component) hands its time scale and its animation
	/// schedule to its native particle system, which the native stand-in keeps; a property set on it
	/// reaches the native kernel that has it, and a material given to it replaces each of its own.
	/// </summary>
	public unsafe class ParticleSystemTests
	{
		public ParticleSystemTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		/// <summary>
		/// Loads the library named by NativeStandIn.FileName from the test output folder and
		/// returns the address of one export. The tests call that address as a cdecl function
		/// pointer.
		/// </summary>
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

			// Self is the native handle that the entries below take as their first argument.
			IntPtr native = ((INativeReference)particles).Self;
			Assert.NotEqual(IntPtr.Zero, native);
			Assert.Equal(0.5f, ((delegate* unmanaged[Cdecl]<IntPtr, float>)StandInEntry("ParticleSystem3Component_GetTimeScale"))(native));
			Assert.Equal(ParticleAnimationSchedule.OnRender, ((delegate* unmanaged[Cdecl]<IntPtr, ParticleAnimationSchedule>)StandInEntry("ParticleSystem3Component_GetAnimationSchedule"))(native));
		}

		/// <summary>
		/// These static fields are shared with the unmanaged callbacks: Kernel returns this value
		/// as the kernel handle, ParameterName returns the "Rate" string allocated once, and
		/// SetFloat appends to the list.
		/// </summary>
		static readonly IntPtr kernel = (IntPtr)0x5000;
		static readonly IntPtr rate = Marshal.StringToCoTaskMemUTF8("Rate");
		static readonly List<string> set = new List<string>();

		/// <summary>
		/// Serves as both the kernel count and the parameter count, so there is one kernel with one
		/// parameter.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static int One(IntPtr self) { return 1; }

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static IntPtr Kernel(IntPtr self, int index) { return kernel; }

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static IntPtr ParameterName(IntPtr self, int id) { return rate; }

		/// <summary>
		/// Records the kernel handle, the parameter id and the value as one string.
		/// </summary>
		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static void SetFloat(IntPtr self, int id, float value) { set.Add(self + " " + id + " " + value); }

		[Fact]
		public void APropertyReachesTheKernelThatHasItInAWorldWithAnIrradianceManager()
		{
			var entries = new[] { "ParticleSystem3Component_GetKernelCount_private", "ParticleSystem3Component_GetKernel_private", "PS3Kernel_GetParameterCount_private", "PS3Kernel_GetParameterName_private", "PS3Kernel_SetValueFloat_private" };
			set.Clear();
			StandInOverrides.Set(entries[0], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int>)&One);
			StandInOverrides.Set(entries[1], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int, IntPtr>)&Kernel);
			StandInOverrides.Set(entries[2], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int>)&One);
			StandInOverrides.Set(entries[3], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int, IntPtr>)&ParameterName);
			StandInOverrides.Set(entries[4], (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int, float, void>)&SetFloat);
			// The overrides are reset even when an assertion fails, so later tests get the default
			// entries back.
			try
			{
				GameRun.InWorld(application =>
				{
					application.World.Root.AddComponent<IrradianceManagerComponent>();
					var sparks = new GameObject(application.World, "sparks");
					var particles = sparks.AddComponent<ParticleSystem3Component>();
					particles.TimeScale = 1;
					application.World.Root.AddChild(sparks);

					// "Rate" matches parameter 0 of the only kernel, which gives one SetFloat call
					// with that kernel, id 0 and 2.5; "Unknown" matches no parameter name, so
					// nothing is recorded for it.
					particles.SetPropertyValue("Rate", 2.5f);
					particles.SetPropertyValue("Unknown", 1f);

					Assert.Equal(new[] { kernel + " 0 2.5" }, set);
					Assert.Empty(particles.Materials);
				});
			}
			finally
			{
				foreach (string entry in entries)
					StandInOverrides.Set(entry, IntPtr.Zero);
			}
		}

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static int Two(IntPtr self) { return 2; }

		[Fact]
		public void AMaterialOfTheObjectReplacesEachMaterialOfTheNativeSystem()
		{
			var sparks = new GameObject("sparks");
			var particles = sparks.AddComponent<ParticleSystem3Component>();
			var component = sparks.AddComponent<MaterialComponent>();
			IntPtr native = ((INativeReference)particles).Self;
			// The count override is set after the components are added and before the assignment,
			// so only the assignment sees two native materials.
			StandInOverrides.Set("ParticleSystem3Component_GetMaterialCount_private", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int>)&Two);
			try
			{
				component.Material = new Material();
			}
			finally
			{
				StandInOverrides.Set("ParticleSystem3Component_GetMaterialCount_private", IntPtr.Zero);
			}

			var getMaterial = (delegate* unmanaged[Cdecl]<IntPtr, int, IntPtr>)StandInEntry("ParticleSystem3Component_GetMaterial_private");
			// Both native slots, 0 and 1, now hold the handle of the one material that was
			// assigned.
			Assert.Equal(component.Material.Handle, getMaterial(native, 0));
			Assert.Equal(component.Material.Handle, getMaterial(native, 1));
			Assert.Equal(new[] { component.Material, component.Material }, particles.Materials);
		}
	}
}
