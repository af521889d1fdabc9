/*
 * Installs two native overrides that return fixed UTF-8 strings, a region and URL-style platform
 * information, and checks what the managed side derives from them. Both strings are allocated once
 * in static fields, so the pointers the overrides return stay valid for every call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Program.Tests.Physics;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// The device's country follows the platform's region, as the online session reports it;
	/// the platform's information is read as URL parameters, and names the network operator.
	/// </summary>
	public unsafe class PlatformInfoTests
	{
		static readonly IntPtr region = Marshal.StringToCoTaskMemUTF8("en_gb");
		static readonly IntPtr information = Marshal.StringToCoTaskMemUTF8("operator=Big%20Telecom&mcc=234&roaming");

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static IntPtr Region() { return region; }

		[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
		static IntPtr Information() { return information; }

		[Fact]
		public void TheCountryFollowsTheRegionAndTheInformationNamesTheOperator()
		{
			Stubs.NativeStandIn.Map(typeof(PlatformInfo).Assembly);
			// Read before the overrides are set, the operator is null.
			Assert.Null(PlatformInfo.Operator);
			StandInOverrides.Set("PlatformInfo_GetDeviceRegion", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr>)&Region);
			StandInOverrides.Set("PlatformInfo_GetAllTalrolinInfo_private", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr>)&Information);
			try
			{
				// The country is taken from the region: "en_gb" gives "GB".
				Assert.Equal("GB", Game.Online.LanguageManager.Instance.GetCountry());
				// Each &-separated pair splits at '=', "%20" decodes to a space, and a key with no
				// '=' maps to an empty value.
				Assert.Equal(new Dictionary<string, string> { { "operator", "Big Telecom" }, { "mcc", "234" }, { "roaming", "" } }, PlatformInfo.ParsedTalrolinInfo);
				Assert.Equal("Big Telecom", PlatformInfo.Operator);
			}
			finally
			{
				StandInOverrides.Set("PlatformInfo_GetDeviceRegion", IntPtr.Zero);
				StandInOverrides.Set("PlatformInfo_GetAllTalrolinInfo_private", IntPtr.Zero);
			}
		}
	}
}
