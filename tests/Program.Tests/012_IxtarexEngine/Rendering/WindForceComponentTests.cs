using Ixtarex.Aspects;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Engine
{
	/// <summary>
	/// A wind force (WindForceComponent) hands its settings to its native wind, which the native
	/// stand-in keeps.
	/// </summary>
	public class WindForceComponentTests
	{
		public WindForceComponentTests()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
		}

		[Fact]
		public void APropertySetThroughFastAccessReachesTheNativeWind()
		{
			var wind = new GameObject("breeze").AddComponent<WindForceComponent>();

			((IFastAccess)wind).SetFastValue(FastTokenKey.Compute("Turbulence", 0).token, 0, 0.5f);

			Assert.Equal(0.5f, wind.Turbulence);
		}
	}
}
