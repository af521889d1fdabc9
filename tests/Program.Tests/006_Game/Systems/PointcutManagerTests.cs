using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ixtarex.CaptainPlanet;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The game's pointcut manager, a system of the started program, hands each pointcut the
	/// game fires to the CRM, and none once the program has ended.
	/// </summary>
	public class PointcutManagerTests
	{
		const string Entry = "CaptainPlanet_CRM_TriggerPointcut";
		static readonly List<string> received = new List<string>();

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvCdecl) })]
		static byte TriggerPointcut(IntPtr self, IntPtr location, IntPtr dataJson)
		{
			received.Add(Marshal.PtrToStringUTF8(location) + " " + Marshal.PtrToStringUTF8(dataJson));
			return 1;
		}

		[Fact]
		public unsafe void ThePointcutsTheGameFiresReachTheCrmWhileTheProgramRuns()
		{
			received.Clear();
			StandInOverrides.Set(Entry, (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, IntPtr, IntPtr, byte>)&TriggerPointcut);
			try
			{
				GameRun.InWorld(application => Pointcut.StartMission("Level12"));
				Pointcut.StartMission("Level13");
			}
			finally
			{
				StandInOverrides.Set(Entry, IntPtr.Zero);
			}

			string pointcut = Assert.Single(received);
			Assert.StartsWith("StartMission {", pointcut);
			Assert.Contains("\"data\":{\"mission\":\"Level12\"}", pointcut);
		}
	}
}
